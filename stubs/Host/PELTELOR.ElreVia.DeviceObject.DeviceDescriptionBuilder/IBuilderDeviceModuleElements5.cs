// Stands in for the host framework's IBuilderDeviceModuleElements5.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceModuleElements5 : IBuilderDeviceModuleElements
	{
		IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty, ushort usSlotNumber);
	}
}
