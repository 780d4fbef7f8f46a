using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Extensions;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage
{
    /// <summary>
    /// Factory for <see cref="ILoggerPageFilter"/>.
    /// </summary>
    [TypeGuid("{26B8F794-6340-4F5F-B0EA-615E8033846F}")]
    class LoggerPageFactory : ILoggerPageFilterFactory
    {
        /// <summary>
        /// Create new <see cref="ILoggerPageFilter"/>.
        /// </summary>
        /// <param name="connector">Instance for which is the logger filter created.</param>
        /// <returns>New <see cref="ILoggerPageFilter"/> or null when the filter can't be created.</returns>
        public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector)
        {
            // Returns null unless a parent connector is found and its CAN_SHOW_LOGGER parameter
            // both exists and reads true.
            ILoggerPageFilter filter = null;
            int moduleType = connector.ModuleType;
            IConnector parentConnector = null;
            // A CAN bus connector needs the Parent role and a remote device needs the Child role.
            // A CANopen manager qualifies in any role.
            if (moduleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Parent)
            {
                parentConnector = CANHelper.GetCANBusConnector(connector.GetDeviceObject());
            }
            else if (moduleType == CANConstants.CANOPEN_MANAGER)
            {
                parentConnector = CANHelper.GetCANManagerConnector(connector.GetDeviceObject());
            }
            else if (moduleType == CANConstants.REMOTE_DEVICE && connector.ConnectorRole == ConnectorRole.Child)
            {
                // For a remote device, the manager device is resolved first and then its manager
                // connector.
                parentConnector = CANHelper.GetCANManagerConnector(CANHelper.GetCanOpenManagerDevice(connector.GetDeviceObject()));
            }
            
            // Contains is checked before GetParameter, so a connector without the parameter gives
            // no filter.
            if (parentConnector != null && parentConnector.HostParameterSet.Contains(CANConstants.CAN_SHOW_LOGGER) && parentConnector.HostParameterSet.GetParameter(CANConstants.CAN_SHOW_LOGGER).ReadBoolValue())
            {
                filter = new LoggerPageFilter(connector);
            }

            return filter;
        }
    }

    /// <summary>
    /// Determine whether an logger entry should be shown in the logger
    /// page of the editor.
    /// </summary>
    class LoggerPageFilter : ILoggerPageFilter
    {
        private readonly IConnector _connector;
        private readonly uint _instance;
        private readonly uint _moduleType;

        /// <summary>
        /// Create new Logger Page Filter.
        /// </summary>
        /// <param name="connector">Instance which uses the filter.</param>
        public LoggerPageFilter(IConnector connector)
        {
            this._connector = connector;
            // A connector that is not an IIoProvider leaves _moduleType and _instance at 0.
            if (this._connector is IIoProvider p)
                p.GetModuleAddress(out this._moduleType, out this._instance);
        }

        /// <summary>
        /// Should a logger entry be shown?
        /// </summary>
        /// <param name="loggerEntry">Logger entry to be filtered</param>
        /// <returns>True for showing the logger entry.</returns>
        public bool ShowLoggerEntry(ILoggerEntries loggerEntry)
        {
            // Only entries from these four component IDs can be shown. Everything else is hidden.
            if (loggerEntry.CmpID != CANConstants.CANOPENSTACK_LOGGER_ID && loggerEntry.CmpID != CANConstants.CANBUS_LOGGER_ID && loggerEntry.CmpID != 4130U && loggerEntry.CmpID != 4128U)
                return false;            
            // ErrorID is split into halves. For example, 0x00020005 gives a low half of 5 and a
            // high half of 2.
            uint Instance = loggerEntry.ErrorID & (uint)ushort.MaxValue;
            uint ModuleType = loggerEntry.ErrorID >> 16;
            // The halves are compared crosswise: the low half against _moduleType and the high
            // half against _instance.
            bool ownLoggerEntry = (Instance == _moduleType && ModuleType == _instance);

            // Show parent logger entries for my channels as well.
            if (!ownLoggerEntry && Instance != _moduleType && _moduleType == CANConstants.CAN_TYPE
                && loggerEntry.CmpID != CANConstants.CANBUS_LOGGER_ID && loggerEntry.InfoID == 18U)
            {
                // A CAN bus connector also shows InfoID 18 entries that do not come from the bus
                // logger, but only when the entry's address belongs to one of its children.
                return DeviceObjectHelper.HasChild(_connector, Instance, ModuleType);
            }
            
            return ownLoggerEntry;
        }

    }
}
