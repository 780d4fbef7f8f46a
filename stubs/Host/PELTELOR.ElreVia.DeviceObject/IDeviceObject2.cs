// Stands in for the host framework's IDeviceObject2.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject2 : IDeviceObject
	{
		IDriverInfo DriverInfo { get; }
	}
}
