/*
 * Builds a logger page filter for a connector. Only connectors of the local CAN device or CANopen
 * safety device module type look up their CAN device connector, and a LoggerPageFilter is returned
 * only when that connector has host parameter 27 set to true. Every other case returns null.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.CANopenCommon.Extensions;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.LoggerPage
{
    [TypeGuid("{26109596-88A8-4D1F-A6DD-CD4C96AEDB4E}")]
    internal class LoggerPageFactory : ILoggerPageFilterFactory
    {
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            ILoggerPageFilter result = null;
            IConnector master = null;
            long hostIdOfHideCANopenLoggerEntrys = 27L;
            if (connector.ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE || connector.ModuleType == Safety.CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE)
            {
                master = ConfigHelper.GetCANDeviceConnector(connector.GetDeviceObject());
            }

            // Contains is checked before GetParameter, so a master without the parameter yields
            // null instead of a failed parameter read.
            if (master != null && master.HostParameterSet.Contains(hostIdOfHideCANopenLoggerEntrys) && master.HostParameterSet.GetParameter(hostIdOfHideCANopenLoggerEntrys).ReadBoolValue())
            {
                result = new LoggerPageFilter(connector);
            }
            return result;
        }
    }
}
