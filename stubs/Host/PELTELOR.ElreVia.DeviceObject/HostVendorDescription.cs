// Stands in for the host framework's vendor description with its vendor information, as a vendor description file gives them.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostVendorDescription : IVendorDescription, IVendorInfo
	{
		public int VendorId { get; set; }

		public string Version { get; set; }

		public IVendorInfo VendorInfo => this;

		public IDeviceFamily[] Families { get; set; } = new IDeviceFamily[0];

		public IDeviceFamily GetFamily(int nFamily)
		{
			return Families.FirstOrDefault(f => f.Family == nFamily);
		}

		public string Name { get; set; }

		public string[] Addresses { get; set; } = new string[0];

		public string[] Phones { get; set; } = new string[0];

		public string[] Faxes { get; set; } = new string[0];

		public string[] MailAddresses { get; set; } = new string[0];

		public string[] WebAddresses { get; set; } = new string[0];
	}
}
