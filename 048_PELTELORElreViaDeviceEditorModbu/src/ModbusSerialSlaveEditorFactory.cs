/*
 * Selects the Modbus serial slave editor for connectors of module type MODULE_TYPE. GetMatch
 * scores those connectors 100 and every other connector -1, and Create returns a new editor for
 * the same connectors and null for the rest.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
	[TypeGuid("{78664D24-9754-47a9-A24F-55186D84912B}")]
	public class ModbusSerialSlaveEditorFactory : IConnectorEditorFactory
	{
		public static readonly int MODULE_TYPE = 94;
		
		#region IConnectorEditorFactory Members

		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (connector.ModuleType == MODULE_TYPE)
			{
				return 100;
			}
			else
			{
				return -1;
			}
		}

		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			if (connector.ModuleType == MODULE_TYPE)
			{
				return new ModbusSerialSlaveEditor();
			}
			else
			{
				return null;
			}
		}

		#endregion
	}
}
