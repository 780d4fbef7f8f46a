// Stands in for the host framework's IDeviceAddress2.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceAddress2 : IDeviceAddress
	{
		string VolatileNodeName { get; set; }
	}
}
