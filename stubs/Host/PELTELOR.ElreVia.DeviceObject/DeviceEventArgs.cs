// Stands in for the host framework's DeviceEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceEventArgs : EventArgs
	{
		public DeviceEventArgs(int nProjectHandle, Guid objectGuid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			DeviceIdentification = deviceIdentification;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
	}
}
