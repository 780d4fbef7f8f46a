// Stands in for the host framework's IDeviceRepository3.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository3 : IDeviceRepository
	{
	}
}
