// Stands in for the host framework's ISelectDeviceService.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ISelectDeviceService
	{
	}
}
