using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Reads the configuration of a controller that works as a PROFINET device: its device
    /// connector and the modules plugged below it.
    /// </summary>
    internal class DeviceData
    {
        internal IConnector GetDeviceConnector(IDeviceManagerInfo deviceInfo)
        {
            IList<IConnector> connectors = deviceInfo.FindConnectors((int)ConnectorClass.PROFINETDevice, ConnectorRole.Parent);
            return connectors.Count > 0 ? connectors[0] : null;
        }

        internal static DeviceConfig LoadDeviceConfig(IConnector deviceConnector)
        {
            DeviceConfig deviceConfig = new DeviceConfig();
            deviceConfig.StationName = ConfigManager.GetParam(deviceConnector, ConfigParamID.stationNameID);
            return deviceConfig;
        }

        /// <summary>
        /// The device's own module, which sits in slot 0.
        /// </summary>
        internal DeviceModule LoadModule(IDeviceManagerInfo deviceInfo, IConnector deviceConnector)
        {
            return LoadDeviceModule(deviceConnector, 0);
        }

        internal List<DeviceModule> LoadModules(IDeviceManagerInfo deviceInfo)
        {
            List<DeviceModule> modules = new List<DeviceModule>();
            IConnector deviceConnector = GetDeviceConnector(deviceInfo);
            if (deviceConnector != null)
            {
                IList<IDeviceManagerInfo> children = APEnvironment.DeviceMgr.GetChildDevices(deviceConnector);
                for (int i = 0; i < children.Count; i++)
                {
                    IList<IConnector> connectors = children[i].FindConnectors((int)ConnectorClass.PROFINETModule, ConnectorRole.Child);
                    if (connectors.Count > 0)
                    {
                        modules.Add(LoadDeviceModule(connectors[0], (ushort)(i + 1)));
                    }
                }
            }
            return modules;
        }

        private static DeviceModule LoadDeviceModule(IConnector connector, ushort defaultSlot)
        {
            DeviceModule module = new DeviceModule();
            module.slotNumber = ConfigManager.GetParamUShort(connector, ConfigParamID.slotNumberID, defaultSlot);
            module.identNr = ConfigManager.GetParamUShort(connector, ConfigParamID.identNrID, 0);
            foreach (IParameter parameter in connector.HostParameterSet)
            {
                int bytes = (int)((parameter.GetBitSize() + 7) / 8);
                if (parameter.ChannelType == ChannelType.Input)
                {
                    module.inputLen += bytes;
                }
                else if (parameter.ChannelType == ChannelType.Output)
                {
                    module.outputLen += bytes;
                }
            }
            return module;
        }

        /// <summary>
        /// The I/O lengths of the modules, with one IOPS and one IOCS byte for each module in
        /// either direction.
        /// </summary>
        internal ConfigManager.IODataLen GetIODataLen(List<DeviceModule> modules)
        {
            ConfigManager.IODataLen dataLen = new ConfigManager.IODataLen();
            foreach (DeviceModule module in modules)
            {
                dataLen.inIOxS += 2;
                dataLen.outIOxS += 2;
                dataLen.inputLen += module.inputLen + 2;
                dataLen.outputLen += module.outputLen + 2;
            }
            return dataLen;
        }

        /// <summary>
        /// The device's settings live in its own connector and need no adjusting to a move; true
        /// when something was written.
        /// </summary>
        internal bool AdjustConfig(IDeviceManagerInfo deviceInfo, IUndoManager undo)
        {
            return false;
        }
    }
}
