// Stands in for the host framework's DeviceCancelEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceCancelEventArgs : DeviceEventArgs
	{
		public DeviceCancelEventArgs(int nProjectHandle, Guid objectGuid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
			: base(nProjectHandle, objectGuid, deviceIdentification)
		{
		}

		public bool Cancel { get; set; }
	}
}
