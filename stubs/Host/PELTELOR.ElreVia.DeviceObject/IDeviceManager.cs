// Stands in for the host framework's IDeviceManager.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager
	{
		event DeviceEventHandler DeviceUpdated;
	}
}
