// Stands in for the host framework's ICustomSelectDeviceServiceProvider.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICustomSelectDeviceServiceProvider
	{
		ISelectDeviceService2 GetCustomSelectDeviceService();
	}
}
