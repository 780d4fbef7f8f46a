// Stands in for the host framework's ILogicalDevice: a device that is mapped onto other (physical or logical) devices.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ILogicalDevice
	{
		bool IsPhysical { get; }

		IMappedDevice[] MappedDevices { get; }
	}
}
