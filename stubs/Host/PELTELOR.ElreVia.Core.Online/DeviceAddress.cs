// Stands in for the host framework's device address: the address text of a device behind a gateway.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class DeviceAddress : IDeviceAddress2
	{
		public DeviceAddress(string stAddress)
		{
			Address = stAddress;
		}

		public string Address { get; }

		public string VolatileNodeName { get; set; }

		public override string ToString()
		{
			return Address;
		}
	}
}
