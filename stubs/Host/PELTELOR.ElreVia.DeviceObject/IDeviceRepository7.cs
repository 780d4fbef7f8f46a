// Stands in for the host framework's IDeviceRepository7.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository7 : IDeviceRepository5
	{
		event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUpdating;
	}
}
