/*
 * Reads the configuration of DP slaves out of device parameters in the project and writes two
 * slave settings back. LoadSlaves walks every DP master connector of a master and hands each child
 * device to LoadSlaveConfig. LoadSlaveConfig reads the communication parameters and the
 * parameterization data from the slave's DP slave connector and, on request, collects the modules
 * through LoadModule. GetDefaultWatchdogTime reads the master's selected baudrate and looks it up
 * in the baudrate defaults. InitSlave and UpdateSlavePrmStruct change objects through the object
 * manager, and UpdateSlavePrmStruct must always hand its object back with SetObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.GSDData;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Data
{
    /// <summary>
    /// Reads the configuration of the DP slaves of a project (the slaves under a master, one slave
    /// with its modules) from their device parameters, and writes the few settings that are
    /// changed from outside the slave's editor.
    /// </summary>
    internal class ProfibusData
    {
        /// <summary>
        /// The slaves plugged below the DP master connectors of the master device, in the order of
        /// the project; an empty list when there is no master.
        /// </summary>
        internal List<SlaveConfig> LoadSlaves(IDeviceObject masterDevice, bool bWithModules)
        {
            // The list is returned even when no slave is found, so callers never get null from
            // here.
            List<SlaveConfig> slaves = new List<SlaveConfig>();
            if (masterDevice == null)
            {
                return slaves;
            }
            // Every DP master connector is walked, so a master with several lines yields the
            // slaves of all of them, connector after connector.
            IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(masterDevice);
            foreach (IConnector masterCon in masterInfo.FindConnectors(ModuleTypeIds.DpMaster, null))
            {
                foreach (IDeviceManagerInfo slaveInfo in APEnvironment.DeviceMgr.GetChildDevices(masterCon))
                {
                    // Children that are not devices or have no DP slave connector come back as
                    // null and are left out.
                    SlaveConfig slave = LoadSlaveConfig(slaveInfo, bWithModules);
                    if (slave != null)
                    {
                        slaves.Add(slave);
                    }
                }
            }
            return slaves;
        }

        /// <summary>
        /// The configuration of the DP slave that the info describes, with the modules plugged into
        /// it when asked for; null when the object has no DP slave connector.
        /// </summary>
        internal SlaveConfig LoadSlaveConfig(IDeviceManagerInfo slaveInfo, bool bWithModules)
        {
            // Null infos and non-device objects are rejected before any connector lookup is made.
            if (slaveInfo == null || !slaveInfo.IsDevice)
            {
                return null;
            }
            // Only the first DP slave child connector is used, even if the object has several.
            IConnector slaveCon = slaveInfo.FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child).FirstOrDefault();
            if (slaveCon == null)
            {
                return null;
            }
            SlaveConfig slave = new SlaveConfig();
            slave.guid = slaveInfo.ObjectGuid;
            // An object without a meta object gets an empty name rather than null.
            slave.name = slaveInfo.Object.MetaObject != null ? slaveInfo.Object.MetaObject.Name : string.Empty;
            slave.comParameters.Load(slaveCon);
            // When no parameterization data can be loaded, a new SlavePrmData is used, so
            // slavePrmData is never null for the caller.
            slave.slavePrmData = SlavePrmData.Load(slaveCon) ?? new SlavePrmData();
            if (bWithModules)
            {
                foreach (IConnector moduleMaster in slaveInfo.FindConnectors(ModuleTypeIds.DpModuleMaster, ConnectorRole.Parent))
                {
                    foreach (IDeviceManagerInfo moduleInfo in APEnvironment.DeviceMgr.GetChildDevices(moduleMaster))
                    {
                        ModuleDevice module = LoadModule(moduleInfo);
                        // A module reachable through more than one module master connector is
                        // added only once, by guid. The first occurrence wins and the plug order
                        // is kept.
                        if (module != null && !slave.modules.Exists(m => m.guid == module.guid))
                        {
                            slave.modules.Add(module);
                        }
                    }
                }
            }
            return slave;
        }

        /// <summary>
        /// Builds the configuration of one module from its DP module slave connector, or returns
        /// null when the object has none.
        /// </summary>
        private static ModuleDevice LoadModule(IDeviceManagerInfo moduleInfo)
        {
            IConnector moduleCon = moduleInfo.FindConnectors(ModuleTypeIds.DpModuleSlave, ConnectorRole.Child).FirstOrDefault();
            if (moduleCon == null)
            {
                return null;
            }
            ParameterSetAdapter prmSet = new ParameterSetAdapter(moduleCon.HostParameterSet as IParameterSet2);
            ModuleConfig config = new ModuleConfig();
            ArrayParameter<byte> ioConfig = prmSet.ReadArray<byte>(ModuleParams.ConfigData.Id);
            // A missing config data parameter becomes an empty array, so GetIOChannels always gets
            // an array and both sizes come out for no identifiers.
            config.ioConfig = ioConfig.Exists ? (byte[])ioConfig : new byte[0];
            config.inputCount = (int)prmSet.ReadNumber<int>(ModuleParams.NumberOfInputs.Id);
            config.outputCount = (int)prmSet.ReadNumber<int>(ModuleParams.NumberOfOutputs.Id);
            // The input and output sizes are derived from the identifier bytes, while inputCount
            // and outputCount are copied straight from the stored parameters.
            IOChannelInfo channels = IOConfig.GetIOChannels(config.ioConfig, false);
            config.inputSize = channels.GetInputLength();
            config.outputSize = channels.GetOutputLength();
            StructParameter extPrmData = prmSet.ReadStruct(ModuleParams.ExtPrmData.Id);
            // When the extended struct is absent, userParam and fParam are not assigned here. When
            // it exists, each missing component is set to null.
            if (extPrmData.Exists)
            {
                ArrayParameter<byte> userParam = extPrmData.ReadArray<byte>(UsrPrmDataComponents.userParameter.Name);
                config.userParam = userParam.Exists ? (byte[])userParam : null;
                ArrayParameter<byte> fParam = extPrmData.ReadArray<byte>(UsrPrmDataComponents.FParameter.Name);
                config.fParam = fParam.Exists ? (byte[])fParam : null;
            }
            ModuleDevice module = new ModuleDevice();
            module.guid = moduleInfo.ObjectGuid;
            module.name = moduleInfo.Object.MetaObject != null ? moduleInfo.Object.MetaObject.Name : string.Empty;
            module.module = config;
            // moduleID is set only when the identification is a module identification; otherwise
            // it keeps its default.
            IModuleIdentification moduleId = (moduleInfo.Object as IDeviceObject).DeviceIdentification as IModuleIdentification;
            if (moduleId != null)
            {
                module.moduleID = moduleId.ModuleId;
            }
            return module;
        }

        /// <summary>
        /// The default slave watchdog time (ms) that the master gives for its selected baudrate, or
        /// 0 when it gives none.
        /// </summary>
        internal uint GetDefaultWatchdogTime(IDeviceObject masterDevice)
        {
            // A missing master gives 0, the same value as a master with no default.
            if (masterDevice == null)
            {
                return 0;
            }
            foreach (IConnector masterCon in APEnvironment.DeviceMgr.CreateInfo(masterDevice).FindConnectors(ModuleTypeIds.DpMaster, null))
            {
                ParameterSetAdapter prmSet = new ParameterSetAdapter(masterCon.HostParameterSet as IParameterSet2);
                StructParameter masterPrm = prmSet.ReadStruct(MasterParams.MasterPrmSet.Id);
                // Connectors without a master parameter set are skipped, and the search goes on
                // with the next one.
                if (!masterPrm.Exists)
                {
                    continue;
                }
                // The baudrate is stored as a byte. It is cast to BaudrateData and converted to
                // the BaudrateType key of the defaults table.
                BaudrateType baudrate = GsdDefaultsUtility.ConvertBaudrateData((BaudrateData)(byte)masterPrm.ReadNumber<byte>(MasterPrmComponents.baudrate.Name));
                Dictionary<BaudrateType, int> defaults = GsdDefaultsUtility.GetBaudrateDefaults(masterCon.HostParameterSet.GetParameter(MasterParams.DefaultSlaveWatchdogTime.Id));
                int nTime;
                // The first connector with a positive time for its baudrate wins. A missing entry
                // or a value of zero or below falls through to the next connector and finally to
                // 0.
                if (defaults.TryGetValue(baudrate, out nTime) && nTime > 0)
                {
                    return (uint)nTime;
                }
            }
            return 0;
        }

        /// <summary>
        /// Gives a slave found on the bus its station address and watchdog time in the project.
        /// </summary>
        internal void InitSlave(int nProjectHandle, Guid slaveGuid, uint stationAddress, uint watchdogTime)
        {
            // Opened for reading only; an unknown guid or a non-device object is ignored without
            // any message.
            IMetaObject slave = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveGuid);
            if (slave != null && slave.Object is IDeviceObject)
            {
                ProfibusUtil util = new ProfibusUtil(APEnvironment.ProfibusConfigController.GsdBuffer);
                util.InitSlave((IDeviceObject)slave.Object, (int)stationAddress, watchdogTime, false, false);
            }
        }

        /// <summary>
        /// Sets or clears the parameter structure bit (bit 3 of DPV1 status byte 3, the third user
        /// parameter byte) of the slave.
        /// </summary>
        internal void UpdateSlavePrmStruct(int nProjectHandle, Guid slaveGuid, bool prmStructure)
        {
            // Declared outside the try, so the finally block can release whatever object was
            // opened for modification.
            IMetaObject slave = null;
            bool changed = false;
            try
            {
                // If this call throws, slave stays null and the finally block does nothing.
                slave = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, slaveGuid);
                IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(slave.Object);
                foreach (IConnector con in slaveInfo.FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
                {
                    SlaveConfigModel model = new SlaveConfigModel();
                    model.LoadData(con);
                    byte[] prmdata = model.DataImage;
                    // Parameterization data shorter than 3 bytes is left untouched. changed
                    // becomes true only if at least one connector was written.
                    if (prmdata.Length >= 3)
                    {
                        // Only bit 3 (value 8) changes and the other bits are kept. For example,
                        // 0x05 becomes 0x0D when setting, and 0x0D becomes 0x05 when clearing.
                        prmdata[2] = (byte)(prmStructure ? prmdata[2] | 8 : prmdata[2] & ~8);
                        model.DataImage = prmdata;
                        model.SaveData(con);
                        changed = true;
                    }
                }
            }
            finally
            {
                // The object is always handed back, even after an exception. changed tells
                // SetObject whether anything was actually written.
                if (slave != null && slave.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(slave, changed, null);
                }
            }
        }
    }
}
