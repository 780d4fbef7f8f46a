/*
 * Reads a PROFIBUS slave's settings from the parameter set of its used Device child connector into
 * a DPDevice, optionally with the I/O bit sizes of every plugged module. The public LoadDevice
 * overloads resolve the device info, find that connector through ConfigManager and fill the device
 * fields. When asked, they also attach ModuleConfig entries gathered from the module connectors.
 * DPDeviceConfigController uses the result for compile-time size checks and to decide whether a
 * new slave is modular.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    internal class DPDeviceData
    {
        #region class functions

        internal DPDevice LoadDevice(int projectHandle, Guid deviceGuid, bool loadModules)
        {
            IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, deviceGuid);

            return LoadDevice(deviceInfo, loadModules);
        }
        internal DPDevice LoadDevice(IDeviceManagerInfo deviceInfo, bool loadModules)
        {
            IConnector dpSlaveCon = ConfigManager.FindPBDeviceChildConnector(deviceInfo);
            // Without a used Device child connector the device is not treated as a slave, and null
            // is returned.
            if (dpSlaveCon != null)
            {
                DPDevice dpDevice = LoadDevice(dpSlaveCon);
                // modules stays null unless loadModules is true, so callers that skip loading must
                // not read it.
                if (loadModules)
                {
                    dpDevice.modules = LoadModules(deviceInfo);
                }

                return dpDevice;
            }
            return null;
        }

        /// <summary>
        /// Walks parent Module connectors, their child devices and those devices' child Module
        /// connectors. Only connectors with a module plugged into a slot adapter produce a
        /// ModuleConfig, added in connector order.
        /// </summary>
        private List<ModuleConfig> LoadModules(IDeviceManagerInfo deviceInfo)
        {
            List<ModuleConfig> outputModules = new List<ModuleConfig>();
            foreach (IConnector moduleCon in deviceInfo.FindConnectors(ModuleTypeID.Module, ConnectorRole.Parent))
            {
                foreach (IDeviceManagerInfo module in APEnvironment.DeviceMgr.GetChildDevices(moduleCon))
                {
                    foreach (IConnector con in module.FindConnectors(ModuleTypeID.Module, ConnectorRole.Child))
                    {
                        if (ConfigManager.CheckChildConnectorUsed(con))
                        {
                            ModuleConfig newConfig = LoadModule(con);
                            outputModules.Add(newConfig);
                        }
                    }
                }
            }

            return outputModules;
        }

        private ModuleConfig LoadModule(IConnector moduleCon)
        {
            IParameterSet2 moduleParameters = moduleCon.HostParameterSet as IParameterSet2;
            ParameterSetAdapter moduleParameterSet = new ParameterSetAdapter(moduleParameters);
            ModuleConfig outputModuleData = new ModuleConfig();
            outputModuleData.ioConfig = (byte[])moduleParameterSet.ReadArray<byte>(0x100L);

            // Parameter 0x1000 supplies inputBitSize and 0x2000 supplies outputBitSize. A missing
            // parameter leaves that size at 0, so the module adds nothing to that total.
            IParameter pOut = moduleParameters.GetParameter(0x1000L);
            if (pOut != null)
            {
                outputModuleData.inputBitSize = (int)pOut.GetBitSize();
            }
            IParameter pInp = moduleParameters.GetParameter(0x2000L);
            if (pInp != null)
            {
                outputModuleData.outputBitSize = (int)pInp.GetBitSize();
            }

            return outputModuleData;
        }

        private DPDevice LoadDevice(IConnector slaveCon)
        {
            DPDevice dpDevice = new DPDevice();
            ParameterSetAdapter slaveParameterSet = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
            dpDevice.address = slaveParameterSet.ReadNumber<byte>(ParamIDs.Address).NumericValue;
            dpDevice.baudrate = slaveParameterSet.ReadNumber<uint>(ParamIDs.Baudrate).NumericValue;
            dpDevice.maxInputLen = slaveParameterSet.ReadNumber<ushort>(ParamIDs.MaxInputLen).NumericValue;
            dpDevice.maxOutputLen = slaveParameterSet.ReadNumber<ushort>(ParamIDs.MaxOutputLen).NumericValue;
            // Stations without the modularStation parameter count as non-modular, overriding
            // DPDevice's default of true.
            if (slaveCon.HostParameterSet.GetParameter((long)EnumParameters.modularStation) != null)
            {
                dpDevice.isModularStation = slaveParameterSet.ReadBool((long)EnumParameters.modularStation).BooleanValue;
            }
            else
            {
                dpDevice.isModularStation = false;
            }

            return dpDevice;
        }

        #endregion
    }

    internal class DPDevice
    {
        internal byte address;
        internal uint baudrate;
        /// <summary>
        /// LoadDevice replaces these 244 defaults with the stored values; CheckDeviceData maps a
        /// stored 0 back to 244.
        /// </summary>
        internal ushort maxInputLen = 244;
        internal ushort maxOutputLen = 244;
        internal bool isModularStation = true;
        internal List<ModuleConfig> modules;

    }

    internal class ModuleConfig
    {
        internal byte[] ioConfig;
        internal int inputBitSize;
        internal int outputBitSize;
    }    
}
