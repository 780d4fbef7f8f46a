/*
 * Shows a logger entry only if it comes from component 4130 or 4127 and its error ID names this
 * connector's module type and instance.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.LoggerPage
{
    internal class LoggerPageFilter : ILoggerPageFilter
    {
        private readonly IConnector _connector;
        private readonly uint _instance;
        private readonly uint _moduleType;

        public LoggerPageFilter(IConnector connector)
        {
            this._connector = connector;
            var ioProvider = this._connector as IIoProvider;
            // A connector that is not an IIoProvider leaves both fields at 0.
            ioProvider?.GetModuleAddress(out this._moduleType, out this._instance);
        }

        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            var result = false;
            if (loggerEntry.CmpID == 4130 || loggerEntry.CmpID == 4127)
            {
                // The low 16 bits carry the module type and the remaining bits the instance; for
                // example, ErrorID 0x00030010 gives type 0x10 and instance 3.
                var type = loggerEntry.ErrorID & 65535;
                var instance = loggerEntry.ErrorID >> 16;
                result = type == this._moduleType && instance == this._instance;
                // For a CAN-type connector, a 4130 entry with info 18 that names another module is
                // still shown when that module is a child of this connector.
                if (!result && type != this._moduleType && this._moduleType == CANConstants.CAN_TYPE && loggerEntry.CmpID == 4130 && loggerEntry.InfoID == 18L)
                {
                    return DeviceObjectHelper.HasChild(this._connector, type, instance);
                }
            }
            return result;
        }
    }
}
