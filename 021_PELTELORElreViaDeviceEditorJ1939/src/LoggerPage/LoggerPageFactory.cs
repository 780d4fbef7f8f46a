/*
 * Creates a logger page filter only when the J1939 configuration connector found for the given
 * connector has the show-logger host parameter present and set to true. A manager module maps to
 * its manager connector and a device module to its ECU connector. Otherwise it returns null and no
 * filter is created.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage
{
    [TypeGuid("{538C75FB-83D0-45D8-A1E2-B9DADF163855}")]
    internal class LoggerPageFactory : ILoggerPageFilterFactory
    {
        #region Implementation of ILoggerFilterFactory

        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            ILoggerPageFilter filter = null;
            IConnector J1939ConfigurationConnector = null;

            long showLogger = J1939Constants.J1939_SHOW_LOGGER;

            // Any other module type leaves the configuration connector null, so the result is
            // null.
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE)
            {
                J1939ConfigurationConnector = J1939Helper.GetJ1939ManagerConnector(connector.GetDeviceObject());
            }
            else if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
            {
                J1939ConfigurationConnector = J1939Helper.GetJ1939ECUConnector(connector.GetDeviceObject());
            }

            // Contains is checked before GetParameter, so only an existing parameter is read.
            if (J1939ConfigurationConnector != null && J1939ConfigurationConnector.HostParameterSet.Contains(showLogger)
                && J1939ConfigurationConnector.HostParameterSet.GetParameter(showLogger)
                .ReadBoolValue())
            {
                filter = new LoggerPageFilter(connector);
            }
            return filter;
        }
        #endregion
    }
}
