// Stands in for the host framework's DeviceTrackingMode.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum DeviceTrackingMode
	{
		Error, SystemAddress, IpAddressPublic, DeviceName,
		Auto,
		Ignore,
		ScanningTrackingObject,
		Simulation,
		Tcp,
		None,
		ByName,
		NetworkIp,
	}
}
