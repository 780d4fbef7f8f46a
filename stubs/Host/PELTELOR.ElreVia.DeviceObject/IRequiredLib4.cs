// Stands in for the host framework's IRequiredLib4.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRequiredLib4 : IRequiredLib3
	{
		new string LibName { get; set; }

		new string Vendor { get; set; }

		new string Version { get; set; }

		string Identifier { get; set; }
	}
}
