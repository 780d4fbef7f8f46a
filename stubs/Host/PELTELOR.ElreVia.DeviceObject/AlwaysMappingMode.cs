// Stands in for the host framework's AlwaysMappingMode.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum AlwaysMappingMode
	{
		AppStart,

		Login,

		AlwaysInBusCycle
	}
}
