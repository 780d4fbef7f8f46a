// Stands in for the host framework's IDeviceAddressHandler2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceAddressHandler2
	{
	}
}
