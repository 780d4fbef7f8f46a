// Stands in for the host framework's IDeviceAddress.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceAddress
	{
	}
}
