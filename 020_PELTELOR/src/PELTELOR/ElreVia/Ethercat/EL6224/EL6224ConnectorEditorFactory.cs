using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	/// <summary>
	/// Opens the EL6224 editor on an EtherCAT slave connector that carries the IO-Link settings
	/// (parameter 1003); it comes before the plain EtherCAT slave editor.
	/// </summary>
	[TypeGuid("{A9D4E2C7-61B3-4F0A-8E5D-3C7B19F2A648}")]
	public class EL6224ConnectorEditorFactory : IConnectorEditorFactory
	{
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == 65 && connector.HostParameterSet.Contains(1003))
				return 2;
			return -1;
		}

		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new EL6224ConnectorEditor(deviceObject, connector);
		}
	}
}
