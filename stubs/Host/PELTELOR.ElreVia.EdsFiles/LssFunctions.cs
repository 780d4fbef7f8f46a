// Stands in for the host framework's LSS functions flags of an EDS file ([DeviceInfo] LSS_Supported / LSS_Master).
using System;

namespace PELTELOR.ElreVia.EdsFiles
{
	[Flags]
	public enum LssFunctions
	{
		NONE = 0,
		LSS_SLAVE = 1,
		LSS_MASTER = 2
	}
}
