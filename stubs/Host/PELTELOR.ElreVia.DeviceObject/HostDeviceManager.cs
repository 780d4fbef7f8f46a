// Stands in for the host framework's device manager: the system instance of IDeviceManager; the stand-in updates no devices, so it raises DeviceUpdated only when asked to.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	[SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
	public class HostDeviceManager : IDeviceManager
	{
		public event DeviceEventHandler DeviceUpdated;

		public void RaiseDeviceUpdated(DeviceEventArgs e)
		{
			DeviceUpdated?.Invoke(this, e);
		}
	}
}
