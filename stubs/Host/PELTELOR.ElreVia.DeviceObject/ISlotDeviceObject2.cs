// Stands in for the host framework's ISlotDeviceObject2.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ISlotDeviceObject2 : ISlotDeviceObject
	{
		bool HasDevice { get; }
	}
}
