// Stands in for the host framework's IVendorInfo.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVendorInfo
	{
		string Name { get; }

		string[] Addresses { get; }

		string[] Phones { get; }

		string[] Faxes { get; }

		string[] MailAddresses { get; }

		string[] WebAddresses { get; }
	}
}
