// Stands in for the host framework's IVendorDescription.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVendorDescription
	{
		int VendorId { get; }

		string Version { get; }

		IVendorInfo VendorInfo { get; }

		IDeviceFamily[] Families { get; }

		IDeviceFamily GetFamily(int nFamily);
	}
}
