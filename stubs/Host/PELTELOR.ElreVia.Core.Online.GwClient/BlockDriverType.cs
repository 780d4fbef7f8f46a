// Stands in for the host framework's BlockDriverType.

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public enum BlockDriverType
	{
		Unknown,
		SeACoP
	}
}
