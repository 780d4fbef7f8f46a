// Stands in for the host framework's IBuilderSlotAdapter.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderSlotAdapter
	{
		void SetModuleList(IBuilderModuleList moduleList);
	}
}
