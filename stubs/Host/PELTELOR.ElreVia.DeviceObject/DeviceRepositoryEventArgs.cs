// Stands in for the host framework's DeviceRepositoryEventArgs.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceRepositoryEventArgs : EventArgs
	{
		public DeviceRepositoryEventArgs(IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
		}

		public IDeviceIdentification DeviceIdentification { get; }
	}
}
