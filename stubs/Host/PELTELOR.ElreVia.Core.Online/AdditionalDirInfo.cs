// Stands in for the host framework's AdditionalDirInfo.

namespace PELTELOR.ElreVia.Core.Online
{
	public class AdditionalDirInfo
	{
	}
}
