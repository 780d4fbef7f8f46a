// Stands in for the host framework's ISelectDeviceService2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ISelectDeviceService2 : ISelectDeviceService
	{
	}
}
