/*
 * Decides which logger entries belong to one connector. Entries must come from one of the two
 * accepted component IDs, and their ErrorID must encode the connector's module type and instance.
 * For a CAN connector, stack entries with InfoID 18 from its child devices also pass.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage
{
	internal class LoggerPageFilter : ILoggerPageFilter
	{
		readonly IConnector _connector;
		readonly uint _instance;
		readonly uint _moduleType;

		public LoggerPageFilter(IConnector connector)
		{
			_connector = connector;
			var ioProvider = _connector as IIoProvider;
			// If the connector isn't an IIoProvider, both module fields stay 0.
			ioProvider?.GetModuleAddress(out _moduleType, out _instance);
		}

		public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
		{
			// Because && binds tighter than ||, a null entry and an entry from any other component
			// ID are rejected here.
			if (loggerEntry == null || loggerEntry.CmpID != J1939Constants.J1939_STACK_LOGGER_ID &&
			    loggerEntry.CmpID != 4127u)
				return false;

			// ErrorID holds the module type in its low 16 bits and the instance in its high 16
			// bits, so 0x00030005 gives type 5, instance 3.
			uint moduleType = loggerEntry.ErrorID & 0xFFFF;
			uint module = loggerEntry.ErrorID >> 16;
			bool result = (moduleType == _moduleType && module == _instance);

			//If the selected device is a CAN-Server, show all child devices related logs.
			if (moduleType != _moduleType && _moduleType == J1939Constants.CAN_TYPE &&
			    loggerEntry.CmpID == J1939Constants.J1939_STACK_LOGGER_ID && loggerEntry.InfoID == 18)
			{
				// Checks each child device's connectors of the entry's module type and accepts the
				// entry on the first whose instance matches.
				foreach (var childDevice in APEnvironment.DeviceMgr.GetChildDevices(_connector))
				{
					var childConnectors = childDevice.FindConnectors((int)moduleType);
					uint childModule = 0;
					foreach (var childConnector in childConnectors)
					{
						uint childModuleType;
						(childConnector as IIoProvider)?.GetModuleAddress(out childModuleType, out childModule);
						if (childModule == module)
						{
							result = true;
							break;
						}
					}
					if (result)
						break;
				}
			}
			return result;
		}
	}
}
