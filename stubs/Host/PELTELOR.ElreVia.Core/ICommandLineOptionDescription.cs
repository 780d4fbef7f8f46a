// Stands in for the host framework's ICommandLineOptionDescription.

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandLineOptionDescription : ICommandLineSwitchDescription
	{
		string DefaultValue { get; }

		void Check(string value);
	}
}
