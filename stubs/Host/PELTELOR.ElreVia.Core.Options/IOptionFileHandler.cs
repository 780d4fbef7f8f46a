// Stands in for the host framework's IOptionFileHandler.

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionFileHandler
	{
		string GetNativeOptionFilePath(OptionFileLocation location, string stFileName);
	}
}
