// Stands in for the host framework's IBuilderDevice.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDevice
	{
		IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty);

		IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderSlotAdapter slotAdapter);

		IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderFixedAdapter fixedAdapter);

		IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderVarAdapter varAdapter);

		IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter);

		IBuilderModule CreateModuleDevice(string stModuleId);

		IBuilderModuleList CreateModuleList(IBuilderModule module);

		IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList);

		IBuilderVarAdapter CreateVarAdapter();
	}
}
