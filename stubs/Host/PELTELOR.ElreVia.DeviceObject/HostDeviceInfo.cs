// Stands in for the host framework's device information of a device description.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceInfo : IDeviceInfo2
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public string Vendor { get; set; }

		public string Custom { get; set; }

		public string OrderNumber { get; set; }

		public string DefaultInstanceName { get; set; }

		public int[] Categories { get; set; } = new int[0];

		public string[] Families { get; set; } = new string[0];

		public IRepositoryFileReferenceCollection AdditionalFiles { get; set; } = new HostRepositoryFileReferenceCollection();
	}
}
