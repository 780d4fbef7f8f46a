// Stands in for the host framework's IDeviceAddressHandler2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceAddressHandler2
	{
		PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressForIPAddress(System.Net.IPAddress ipAddress, ushort usPort, PELTELOR.ElreVia.Core.Online.IGateway gateway);

		PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressForName(string stName, PELTELOR.ElreVia.Core.Online.IGateway gateway);
	}
}
