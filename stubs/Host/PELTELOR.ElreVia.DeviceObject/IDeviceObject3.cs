// Stands in for the host framework's IDeviceObject3.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject3 : IDeviceObject2
	{
	}
}
