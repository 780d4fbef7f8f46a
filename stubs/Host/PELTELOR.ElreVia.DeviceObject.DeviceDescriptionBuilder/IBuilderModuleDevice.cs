// Stands in for the host framework's IBuilderModuleDevice.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderModuleDevice : IBuilderDevice
	{
	}
}
