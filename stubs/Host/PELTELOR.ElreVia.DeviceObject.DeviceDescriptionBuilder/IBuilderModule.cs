// Stands in for the host framework's IBuilderModule.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderModule
	{
	}
}
