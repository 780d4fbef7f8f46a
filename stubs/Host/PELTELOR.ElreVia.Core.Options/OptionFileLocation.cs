// Stands in for the host framework's OptionFileLocation.

namespace PELTELOR.ElreVia.Core.Options
{
	public enum OptionFileLocation
	{
		UserAppData, CommonAppData
	}
}
