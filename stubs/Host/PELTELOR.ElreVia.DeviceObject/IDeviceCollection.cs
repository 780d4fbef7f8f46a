// Stands in for the host framework's IDeviceCollection.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceCollection : System.Collections.IEnumerable
	{
		int Count { get; }

		string[] Vendors { get; }

		IDeviceCollection GetDevicesOfVendor(string stVendor);
	}
}
