// Stands in for the host framework's ILoggerTextFormatProvider (formats the text of a component's logger entries).
namespace PELTELOR.ElreVia.Logging
{
	public interface ILoggerTextFormatProvider
	{
		bool GetMatch(string stComponentName);

		string Format(string stFormat, string stText);
	}
}
