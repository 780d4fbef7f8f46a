// Stands in for the host framework's IScanInformation.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IScanInformation
	{
		string DeviceName { get; }

		string IPAddressAndPort { get; }

		string TargetID { get; }

		string TargetType { get; }

		string TargetVendor { get; }

		string TargetVersion { get; }

		string TargetName { get; }
	}
}
