// Stands in for the host framework's IBuilderModuleList.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderModuleList
	{
		void AddModule(IBuilderModule module);
	}
}
