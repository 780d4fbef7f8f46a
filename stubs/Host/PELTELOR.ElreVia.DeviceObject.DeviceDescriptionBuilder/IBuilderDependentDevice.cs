// Stands in for the host framework's IBuilderDependentDevice.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDependentDevice
	{
		void AddDependentDevice(IBuilderDeviceIdentification identification);
	}
}
