// Stands in for the host framework's IDeviceObject.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject
	{
	}
}
