using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Opens the startup parameter editor on the connector by which an EtherCAT slave (module type
	/// 65, or 68 behind a coupler) hangs on its master.
	/// </summary>
	[TypeGuid("{5C0E7B1A-3F2D-4B8E-9A61-D27F4C3B8E05}")]
	public class EthercatConnectorEditorFactory : IConnectorEditorFactory
	{
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (connector.ConnectorRole == ConnectorRole.Child && (connector.ModuleType == 65 || connector.ModuleType == 68))
				return 1;
			return -1;
		}

		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new EthercatBaseEditor(deviceObject, connector);
		}
	}
}
