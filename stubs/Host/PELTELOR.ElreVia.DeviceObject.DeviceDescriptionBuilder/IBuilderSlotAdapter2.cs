// Stands in for the host framework's IBuilderSlotAdapter2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderSlotAdapter2 : IBuilderSlotAdapter
	{
		void AddSlotName(string stName);
	}
}
