// Stands in for the host framework's device description: the identification and the information that a device description file gives.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceDescription : IDeviceDescription
	{
		public HostDeviceDescription(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
		{
			DeviceIdentification = deviceIdentification;
			DeviceInfo = deviceInfo;
		}

		public IDeviceIdentification DeviceIdentification { get; }

		public IDeviceInfo DeviceInfo { get; }

		public IConnectorCollection Connectors => null;
	}
}
