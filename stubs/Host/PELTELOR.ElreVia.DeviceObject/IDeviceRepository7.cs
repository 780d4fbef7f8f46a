// Stands in for the host framework's IDeviceRepository7.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository7 : IDeviceRepository5
	{
	}
}
