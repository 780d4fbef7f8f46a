/*
 * Supplies the Modbus TCP server editor for connectors whose module type is MODULE_TYPE, scoring
 * 100 for them and -1 otherwise. Create returns null for any other connector. The initializer and
 * the update factory use the same module type to pick their connectors.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
	[TypeGuid("{48870189-382C-4de8-9A22-6EC1808AB41F}")]
	public class ModbusTCPSlaveEditorFactory : IConnectorEditorFactory
	{
		public static readonly int MODULE_TYPE = 115;

		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (connector.ModuleType == MODULE_TYPE)
			{
				return 100;
			}
			return -1;
		}
        
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			if (connector.ModuleType == MODULE_TYPE)
			{
				return new ModbusTCPSlaveEditor();
			}
			return null;
		}
	}
}
