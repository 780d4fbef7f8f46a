// Stands in for the host framework's collection of device descriptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceCollection : IDeviceCollection
	{
		private readonly List<IDeviceDescription> _devices;

		public HostDeviceCollection(IEnumerable<IDeviceDescription> devices)
		{
			_devices = devices.ToList();
		}

		public int Count => _devices.Count;

		public string[] Vendors => _devices.Select(d => d.DeviceInfo.Vendor).Distinct().ToArray();

		public IDeviceCollection GetDevicesOfVendor(string stVendor)
		{
			return new HostDeviceCollection(_devices.Where(d => d.DeviceInfo.Vendor == stVendor));
		}

		public IEnumerator GetEnumerator()
		{
			return _devices.GetEnumerator();
		}
	}
}
