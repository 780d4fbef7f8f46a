// Stands in for the host framework's device address handler: it makes the address of a device from its IP address and port, or from its name.
using System;
using System.Net;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{e4609750-8d7e-4eff-a0c5-98572176c1af}")]
	public class HostDeviceAddressHandler : IDeviceAddressHandler2
	{
		public IDeviceAddress GetDeviceAddressForIPAddress(IPAddress ipAddress, ushort usPort, IGateway gateway)
		{
			string stAddress = ipAddress + ":" + usPort;
			return gateway != null && gateway.Driver != null ? gateway.Driver.CreateDeviceAddress(stAddress) : new DeviceAddress(stAddress);
		}

		public IDeviceAddress GetDeviceAddressForName(string stName, IGateway gateway)
		{
			return gateway != null && gateway.Driver != null ? gateway.Driver.CreateDeviceAddress(stName) : new DeviceAddress(stName);
		}
	}
}
