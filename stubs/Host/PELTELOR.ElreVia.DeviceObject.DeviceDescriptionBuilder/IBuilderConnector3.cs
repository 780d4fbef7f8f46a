// Stands in for the host framework's IBuilderConnector3.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderConnector3 : IBuilderConnector2
	{
		void AddAdditionalInterface(string stInterface);
		void AddAdapter(IBuilderSlotAdapter adapter);
		void AddAdapter(IBuilderVarAdapter adapter);

		void AddShowEditor(string stEditorPage);
	}
}
