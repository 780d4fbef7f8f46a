// Stands in for the host framework's IBuilderModuleDevice2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderModuleDevice2 : IBuilderModuleDevice
	{
	}
}
