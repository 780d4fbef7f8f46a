// Stands in for the host framework's IDeviceObject15.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject15 : IDeviceObject12
	{
		bool AllowSymbolicVarAccessInSyncWithIecCycle { get; set; }
	}
}
