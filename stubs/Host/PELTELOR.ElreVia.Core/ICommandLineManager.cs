// Stands in for the host framework's ICommandLineManager.

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandLineManager
	{
		bool HasSwitch(string stName);

		string GetOption(string stName);
	}
}
