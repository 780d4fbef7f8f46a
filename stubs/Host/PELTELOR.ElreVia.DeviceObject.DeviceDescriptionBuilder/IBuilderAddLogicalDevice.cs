// Stands in for the host framework's IBuilderAddLogicalDevice.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderAddLogicalDevice
	{
		IBuilderLogicalDevice AddLogicalDevice();
	}
}
