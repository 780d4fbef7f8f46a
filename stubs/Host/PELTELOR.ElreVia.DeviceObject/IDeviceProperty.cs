// Stands in for the host framework's IDeviceProperty (the property that names a device object's device).
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceProperty : IObjectProperty
	{
		IDeviceIdentification DeviceIdentification { get; }
	}
}
