// Stands in for the host framework's IBuilderDevice.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDevice
	{
		IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty);

		IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderSlotAdapter slotAdapter);
	}
}
