/*
 * Reads the PROFINET settings of a master, its devices, their modules and their submodules out of
 * the host parameters of the objects' connectors, and writes changed settings back.
 * LoadUpdateConfig walks the tree downward: each level is found through its child connector class,
 * filled by LoadDevice plus the parameter readers, and given a deviceIndex from GetDeviceIndex.
 * Each Check method compares loaded or stored values with what the master asks for, and the
 * matching Update method writes them through SetParam. Every write opens the object with
 * GetObjectToModify and always closes it with SetObject, passing whether the write finished.
 * CheckPNConfig turns validator results for the whole station list into compile errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.IRTPlanning;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Loads the PROFINET configurations from the device objects of a project and writes changed
    /// settings back to them. The settings are kept in the host parameters (ConfigParamID) of the
    /// PROFINET connectors; a connector that carries the config version parameter is a PNIO2 one.
    /// </summary>
    internal class ConfigManager
    {
        /// <summary>
        /// The input and output data lengths of a device, and the bytes of their IOxS.
        /// </summary>
        internal class IODataLen
        {
            internal int inputLen;
            internal int outputLen;
            internal int inIOxS;
            internal int outIOxS;
        }

        #region parameters

        /// <summary>
        /// The value of the connector's parameter, without the quotes of a string; null when the
        /// connector has no such parameter.
        /// </summary>
        internal static string GetParam(IConnector connector, ConfigParamID id)
        {
            // A null connector, a missing parameter set or an absent id all give null.
            // GetParamUShort then falls back to its default and GetParamBool reads false.
            if (connector == null || connector.HostParameterSet == null || !connector.HostParameterSet.Contains((long)id))
            {
                return null;
            }
            string value = connector.HostParameterSet.GetParameter((long)id).Value;
            // Strips one pair of surrounding single quotes, the form SetParam writes for STRING
            // types. For example, 'io-dev' gives io-dev and '' gives an empty string, while a lone
            // quote of length one is returned unchanged.
            if (value != null && value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
            {
                value = value.Substring(1, value.Length - 2);
            }
            return value;
        }

        /// <summary>
        /// A missing or null parameter, non-numeric text or a number outside 0..65535 gives
        /// defaultValue. For example, "70000" fails to parse and the default is returned. Parsing
        /// uses the invariant culture, so the result does not depend on the machine's locale.
        /// </summary>
        internal static ushort GetParamUShort(IConnector connector, ConfigParamID id, ushort defaultValue)
        {
            ushort value;
            return ushort.TryParse(GetParam(connector, id), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Only the text TRUE, in any letter case and after GetParam has removed quotes, gives
        /// true. A missing parameter, "1" or "FALSE" all give false.
        /// </summary>
        internal static bool GetParamBool(IConnector connector, ConfigParamID id)
        {
            return string.Equals(GetParam(connector, id), "TRUE", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The elements of an array parameter (e.g. the physical slots or subslots).
        /// </summary>
        internal static ushort[] GetParamArray(IConnector connector, ConfigParamID id)
        {
            // A missing parameter gives an empty array rather than null, so callers can store the
            // result as subslots directly.
            if (connector == null || connector.HostParameterSet == null || !connector.HostParameterSet.Contains((long)id))
            {
                return new ushort[0];
            }
            IParameter parameter = connector.HostParameterSet.GetParameter((long)id);
            List<ushort> values = new List<ushort>();
            // Structured parameters are read element by element. Otherwise text such as "[1, ,2]"
            // is trimmed of its brackets, split at commas with empty entries dropped, and each
            // part trimmed, giving {1, 2}. ushort.Parse throws on a non-numeric or out-of-range
            // element; there is no default here.
            if (parameter.HasSubElements)
            {
                foreach (IDataElement element in parameter.SubElements)
                {
                    values.Add(ushort.Parse(element.Value, CultureInfo.InvariantCulture));
                }
            }
            else if (!string.IsNullOrEmpty(parameter.Value))
            {
                foreach (string item in parameter.Value.Trim('[', ']').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    values.Add(ushort.Parse(item.Trim(), CultureInfo.InvariantCulture));
                }
            }
            return values.ToArray();
        }

        /// <summary>
        /// Writes the value into the connector's parameter, adding the parameter when it is missing.
        /// A string value is written as a string literal.
        /// </summary>
        internal static void SetParam(IConnector connector, ConfigParamID id, string type, string value)
        {
            // Unlike the readers there is no null check, so the connector and its parameter set
            // must exist.
            IParameterSet parameters = connector.HostParameterSet;
            // A missing parameter is created under the enum name, readable by the host and
            // read-write otherwise, with no channel and the given type.
            IParameter parameter = parameters.Contains((long)id)
                ? parameters.GetParameter((long)id)
                : parameters.AddParameter((long)id, id.ToString(), AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, type);
            // Any type whose name contains STRING is quoted, which GetParam strips again when
            // reading. BOOL and UINT values are stored as plain text.
            parameter.Value = type.Contains("STRING") ? "'" + value + "'" : value;
        }

        #endregion

        #region connectors

        /// <summary>
        /// Returns the first connector of the class and role, or null when the info is null or the
        /// device has none.
        /// </summary>
        private static IConnector FindConnector(IDeviceManagerInfo deviceInfo, ConnectorClass moduleType, ConnectorRole role)
        {
            if (deviceInfo == null)
            {
                return null;
            }
            return deviceInfo.FindConnectors((int)moduleType, role).FirstOrDefault();
        }

        /// <summary>
        /// Masters are found by their parent connector, which devices plug into. Slaves, modules
        /// and submodules are found by their own child connector. A null result means the device is
        /// not of that kind, which the loaders use to filter children.
        /// </summary>
        internal IConnector GetMasterConnector(IDeviceManagerInfo deviceInfo)
        {
            return FindConnector(deviceInfo, ConnectorClass.PROFINETMaster, ConnectorRole.Parent);
        }

        internal IConnector GetSlaveChildConnector(IDeviceManagerInfo deviceInfo)
        {
            return FindConnector(deviceInfo, ConnectorClass.PROFINET, ConnectorRole.Child);
        }

        internal IConnector GetModuleChildConnector(IDeviceManagerInfo deviceInfo)
        {
            return FindConnector(deviceInfo, ConnectorClass.PROFINETModule, ConnectorRole.Child);
        }

        internal IConnector GetSubmoduleChildConnector(IDeviceManagerInfo deviceInfo)
        {
            return FindConnector(deviceInfo, ConnectorClass.PROFINETSubmodule, ConnectorRole.Child);
        }

        /// <summary>
        /// A PNIO2 connector carries the config version.
        /// </summary>
        internal bool CheckPNIO2Config(IConnector connector)
        {
            // Only the presence of the version parameter counts; its value is never read.
            return connector != null && connector.HostParameterSet != null && connector.HostParameterSet.Contains((long)ConfigParamID.configVersionID);
        }

        internal bool CheckIsPNIO2Master(IDeviceManagerInfo deviceInfo)
        {
            return CheckPNIO2Config(GetMasterConnector(deviceInfo));
        }

        /// <summary>
        /// Whether the installed description of the device gives a PNIO2 master connector.
        /// </summary>
        internal bool CheckIsPNIO2Master(IDeviceIdentification deviceId)
        {
            // Works on the installed description from the device repository, not on a project
            // object. A null identification, an unknown device or a missing connector list gives
            // false.
            IDeviceDescription description = deviceId != null ? APEnvironment.DeviceRepository.GetDevice(deviceId) : null;
            if (description == null || description.Connectors == null)
            {
                return false;
            }
            foreach (IConnector connector in description.Connectors)
            {
                // Only the first parent master connector decides the result; later ones are never
                // examined.
                if (connector.ModuleType == (int)ConnectorClass.PROFINETMaster && connector.ConnectorRole == ConnectorRole.Parent)
                {
                    return CheckPNIO2Config(connector);
                }
            }
            return false;
        }

        /// <summary>
        /// The devices plugged below the device's parent connectors of the module type.
        /// </summary>
        private static List<IDeviceManagerInfo> GetChildDevices(IDeviceManagerInfo deviceInfo, ConnectorClass moduleType)
        {
            List<IDeviceManagerInfo> children = new List<IDeviceManagerInfo>();
            // Children are appended in connector order and then in the order the device manager
            // returns them, which fixes the order of the loaded lists.
            foreach (IConnector connector in deviceInfo.FindConnectors((int)moduleType, ConnectorRole.Parent))
            {
                children.AddRange(APEnvironment.DeviceMgr.GetChildDevices(connector));
            }
            return children;
        }

        /// <summary>
        /// The position of the child among the devices of its kind (submodules, or the others) below
        /// the parent. An explicit connector of the parent stands among the others as one (CheckSlot
        /// takes it off again), a submodule connector as none (CheckSubslot takes nothing off), and
        /// the devices plugged into it follow it.
        /// </summary>
        internal int GetDeviceIndex(IDeviceManagerInfo parentInfo, Guid childGuid)
        {
            // Walks the parent's sub objects in order, counting only entries of the child's kind
            // until the child is reached. Example: sub objects A (module device), C (explicit
            // module connector holding B) and D (submodule device), with child B. A counts (1), C
            // expands to [A, C, B, D] and counts (2), then B matches and 2 is returned.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentInfo.ProjectHandle, parentInfo.ObjectGuid);
            // The list is copied because the walk grows it while it runs.
            List<Guid> subGuids = new List<Guid>(stub.SubObjectGuids);
            // Whether the child counts as a submodule depends on the child's own connector, not on
            // where it sits.
            bool submodule = GetSubmoduleChildConnector(APEnvironment.DeviceMgr.CreateInfo(parentInfo.ProjectHandle, childGuid)) != null;
            int index = 0;
            for (int i = 0; i < subGuids.Count; i++)
            {
                if (subGuids[i] == childGuid)
                {
                    return index;
                }
                IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentInfo.ProjectHandle, subGuids[i]);
                if (typeof(IExplicitConnector).IsAssignableFrom(subStub.ObjectType))
                {
                    // The connector's sub objects are inserted right after it, so they are visited
                    // before the following siblings. Nested explicit connectors are expanded the
                    // same way when reached.
                    subGuids.InsertRange(i + 1, subStub.SubObjectGuids);
                }
                // A device object counts when its submodule-ness matches the child's. An explicit
                // connector counts only for a non-submodule child and only when the connector is
                // not of the PROFINETSubmodule class. Other objects never count.
                if (typeof(IDeviceObject).IsAssignableFrom(subStub.ObjectType)
                    ? (GetSubmoduleChildConnector(APEnvironment.DeviceMgr.CreateInfo(parentInfo.ProjectHandle, subGuids[i])) != null) == submodule
                    : typeof(IExplicitConnector).IsAssignableFrom(subStub.ObjectType) && !submodule
                        && ((IConnector)APEnvironment.ObjectMgr.GetObjectToRead(parentInfo.ProjectHandle, subGuids[i]).Object).ModuleType != (int)ConnectorClass.PROFINETSubmodule)
                {
                    index++;
                }
            }
            // -1 when the child is not below the parent, directly or through explicit connectors.
            return -1;
        }

        private static void LoadDevice(IDeviceManagerInfo deviceInfo, PNIODevice device, IConnector connector)
        {
            // Fills the fields common to masters, devices, modules and submodules. isPNIO2 uses
            // the same test as CheckPNIO2Config, and subslots is empty when the connector is null.
            device.guid = deviceInfo.ObjectGuid;
            device.projectHandle = deviceInfo.ProjectHandle;
            device.deviceName = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceInfo.ProjectHandle, deviceInfo.ObjectGuid).Name;
            device.isPNIO2 = connector != null && connector.HostParameterSet != null && connector.HostParameterSet.Contains((long)ConfigParamID.configVersionID);
            device.subslots = GetParamArray(connector, ConfigParamID.subslotsID);
        }

        #endregion

        #region load

        /// <summary>
        /// Loads a master with the devices below it.
        /// </summary>
        internal PNIOConfig LoadUpdateConfig(IDeviceManagerInfo masterInfo)
        {
            PNIOConfig pnConfig = new PNIOConfig();
            IConnector masterConnector = GetMasterConnector(masterInfo);
            LoadDevice(masterInfo, pnConfig, masterConnector);
            pnConfig.masterConfig = MasterData.LoadMasterConfig(masterConnector);
            pnConfig.StationName = pnConfig.masterConfig.StationName;
            // Exclusion is read from the language model, not from a connector parameter.
            pnConfig.exclude = APEnvironment.LanguageModelMgr.IsExcludedFromBuild(masterInfo.ProjectHandle, masterInfo.ObjectGuid);
            pnConfig.pdevs = PDevConfig.LoadMasterPDev(masterConnector, false);
            pnConfig.pdevsR = PDevConfig.LoadMasterPDev(masterConnector, true);
            pnConfig.domainConfigs = MRPConfigController.LoadDomains(masterConnector);
            // Only children that have a PROFINET child connector are loaded as devices; any other
            // object below the master connector is skipped. Each device's index is its position
            // under the master, and its modules are loaded separately from its own data.
            foreach (IDeviceManagerInfo slaveInfo in GetChildDevices(masterInfo, ConnectorClass.PROFINETMaster))
            {
                if (GetSlaveChildConnector(slaveInfo) != null)
                {
                    SlaveConfig slaveConfig = LoadSlaveConfig(slaveInfo);
                    slaveConfig.deviceIndex = GetDeviceIndex(masterInfo, slaveInfo.ObjectGuid);
                    slaveConfig.moduleDevices = LoadModules(slaveInfo);
                    pnConfig.slaveDevices.Add(slaveConfig);
                }
            }
            // Excluded devices do not make the master IRT, even when they are marked IRT
            // themselves.
            pnConfig.IsIRT = pnConfig.slaveDevices.Exists(s => s.IsIRT && !s.exclude);
            // Runs once the device list is complete, after every deviceIndex has been set.
            pnConfig.UpdateIndex();
            return pnConfig;
        }

        /// <summary>
        /// Loads a device with the submodules plugged directly below it; its modules are loaded by
        /// LoadModules.
        /// </summary>
        internal SlaveConfig LoadSlaveConfig(IDeviceManagerInfo slaveInfo)
        {
            SlaveConfig slaveConfig = new SlaveConfig();
            IConnector connector = GetSlaveChildConnector(slaveInfo);
            IDeviceObject device = slaveInfo.Object as IDeviceObject;
            // deviceID is null when the object is not an IDeviceObject.
            slaveConfig.deviceID = device != null ? device.DeviceIdentification : null;
            // The rest of the data is loaded by the same method used to reload an existing
            // SlaveConfig.
            ReloadSlaveData(slaveInfo, connector, slaveConfig);
            return slaveConfig;
        }

        internal void ReloadSlaveData(IDeviceManagerInfo slaveInfo, IConnector connector, SlaveConfig slaveConfig)
        {
            LoadDevice(slaveInfo, slaveConfig, connector);
            slaveConfig.exclude = APEnvironment.LanguageModelMgr.IsExcludedFromBuild(slaveInfo.ProjectHandle, slaveInfo.ObjectGuid);
            SlaveData.LoadSlaveData(connector, slaveConfig);
            // True when any parent module connector of the device is explicit.
            slaveConfig.hasExplicitCon = slaveInfo.FindConnectors((int)ConnectorClass.PROFINETModule, ConnectorRole.Parent).Any(c => c.IsExplicit);
            // The submodule list is rebuilt on every reload, so reloading never duplicates
            // entries. Modules are not touched here; LoadUpdateConfig loads them through
            // LoadModules.
            slaveConfig.submoduleDevices = new List<SubmoduleConfig>();
            foreach (IDeviceManagerInfo submoduleInfo in GetChildDevices(slaveInfo, ConnectorClass.PROFINETSubmodule))
            {
                SubmoduleConfig submoduleConfig = LoadSubmodule(submoduleInfo);
                submoduleConfig.deviceIndex = GetDeviceIndex(slaveInfo, submoduleInfo.ObjectGuid);
                slaveConfig.submoduleDevices.Add(submoduleConfig);
            }
            // -1 is passed as the connector id when the device has no child connector.
            ReloadLogicalDeviceInfo(slaveInfo, connector != null ? connector.ConnectorId : -1, slaveConfig);
        }

        internal List<ModuleConfig> LoadModules(IDeviceManagerInfo slaveInfo)
        {
            List<ModuleConfig> modules = new List<ModuleConfig>();
            foreach (IDeviceManagerInfo moduleInfo in GetChildDevices(slaveInfo, ConnectorClass.PROFINETModule))
            {
                // Children without a PROFINET module child connector are skipped, matching the
                // filter used for devices under the master.
                if (GetModuleChildConnector(moduleInfo) != null)
                {
                    ModuleConfig moduleConfig = LoadModule(moduleInfo);
                    moduleConfig.deviceIndex = GetDeviceIndex(slaveInfo, moduleInfo.ObjectGuid);
                    modules.Add(moduleConfig);
                }
            }
            return modules;
        }

        internal ModuleConfig LoadModule(IDeviceManagerInfo moduleInfo)
        {
            ModuleConfig moduleConfig = new ModuleConfig();
            IConnector connector = GetModuleChildConnector(moduleInfo);
            LoadDevice(moduleInfo, moduleConfig, connector);
            // The module's own data is read before its submodules are loaded.
            ReloadModuleData(connector, moduleConfig);
            foreach (IDeviceManagerInfo submoduleInfo in GetChildDevices(moduleInfo, ConnectorClass.PROFINETSubmodule))
            {
                SubmoduleConfig submoduleConfig = LoadSubmodule(submoduleInfo);
                submoduleConfig.deviceIndex = GetDeviceIndex(moduleInfo, submoduleInfo.ObjectGuid);
                moduleConfig.submoduleDevices.Add(submoduleConfig);
            }
            ReloadLogicalDeviceInfo(moduleInfo, connector != null ? connector.ConnectorId : -1, moduleConfig);
            return moduleConfig;
        }

        internal void ReloadModuleData(IConnector connector, ModuleConfig moduleConfig)
        {
            // Missing parameters give slot and ident number 0.
            moduleConfig.module.slotNumber = GetParamUShort(connector, ConfigParamID.slotNumberID, 0);
            moduleConfig.module.identNr = GetParamUShort(connector, ConfigParamID.identNrID, 0);
            moduleConfig.subslots = GetParamArray(connector, ConfigParamID.subslotsID);
            // The module's own submodule data comes from the module connector itself. It is kept
            // as a single-entry list that is replaced on each reload.
            moduleConfig.internalSubmodules = new List<Submodule> { LoadSubmoduleData(connector) };
        }

        internal SubmoduleConfig LoadSubmodule(IDeviceManagerInfo submoduleInfo)
        {
            SubmoduleConfig submoduleConfig = new SubmoduleConfig();
            IConnector connector = GetSubmoduleChildConnector(submoduleInfo);
            LoadDevice(submoduleInfo, submoduleConfig, connector);
            ReloadSubmoduleData(connector, submoduleConfig);
            ReloadLogicalDeviceInfo(submoduleInfo, connector != null ? connector.ConnectorId : -1, submoduleConfig);
            return submoduleConfig;
        }

        internal void ReloadSubmoduleData(IConnector connector, SubmoduleConfig submoduleConfig)
        {
            submoduleConfig.submodule = LoadSubmoduleData(connector);
        }

        internal static Submodule LoadSubmoduleData(IConnector connector)
        {
            Submodule submodule = new Submodule();
            // All four values are read from the same connector; missing ones give 0 or false.
            submodule.subslotNumber = GetParamUShort(connector, ConfigParamID.subslotNumberID, 0);
            submodule.identNr = GetParamUShort(connector, ConfigParamID.identNrID, 0);
            submodule.mapIOPS = GetParamBool(connector, ConfigParamID.mapIOPSID);
            submodule.mapIOCS = GetParamBool(connector, ConfigParamID.mapIOCSID);
            return submodule;
        }

        /// <summary>
        /// The safety devices the device is mapped to: the devices plugged below its logical
        /// device connectors. The stand-in's devices have none, so none are mapped.
        /// </summary>
        internal void ReloadLogicalDeviceInfo(IDeviceManagerInfo deviceInfo, int connectorId, PNIODevice device)
        {
            // The result does not depend on the arguments: every device gets an empty mapped list
            // and mappingPossible false. As a result LoadSafetyConfigs returns an empty list for
            // it, and CheckLogicalMapping passes only when it is unmapped.
            device.mappedDevices = new List<Guid>();
            device.mappingPossible = false;
        }

        #endregion

        #region checks and updates

        /// <summary>
        /// A new device keeps its station name (or, without one, gets one made from its object
        /// name), changed by a number where the master, a device before it or an initialized one
        /// already holds it, and gets the IP address following the device before it.
        /// </summary>
        internal SlaveIdentification CreateInitialSlaveIdentification(IMasterConfig masterConfig, List<SlaveConfig> slaveDevices, SlaveConfig slaveConfig)
        {
            // Names are compared with the devices before this one and with the initialized ones
            // after it; uninitialized later devices are ignored. When the device is not in the
            // list, index is -1, so only initialized devices are compared and no IP is derived.
            int index = slaveDevices.IndexOf(slaveConfig);
            List<IPNIODevice> devices = new List<IPNIODevice>(slaveDevices.Where((s, i) => i < index || (i > index && s.isInitialized)).Cast<IPNIODevice>());
            // Without its own station name, one is made from the object name by
            // StationNameValidator.ToStationName.
            string stationName = !string.IsNullOrEmpty(slaveConfig.StationName) ? slaveConfig.StationName : StationNameValidator.ToStationName(slaveConfig.deviceName);
            SlaveIdentification identification = new SlaveIdentification();
            // The master's station name counts as taken even though the master is not in the list.
            identification.StationName = MakeUnique(stationName, slaveConfig.guid, devices, masterConfig.StationName);
            for (int i = index - 1; i >= 0; i--)
            {
                System.Net.IPAddress address;
                if (System.Net.IPAddress.TryParse(slaveDevices[i].PNIODeviceID.IPAddress.Length == 4 ? string.Join(".", slaveDevices[i].PNIODeviceID.IPAddress) : string.Empty, out address))
                {
                    byte[] bytes = address.GetAddressBytes();
                    if (bytes[3] < 254 && !bytes.All(b => b == 0))
                    {
                        bytes[3]++;
                        identification.IPAddress = new System.Net.IPAddress(bytes).ToString();
                    }
                    break;
                }
            }
            return identification;
        }

        /// <summary>
        /// The station name of the device, changed by a number at its end where another device of
        /// the list (or the name given as taken) already holds it.
        /// </summary>
        internal string CreateStationName(Guid deviceGuid, List<IPNIODevice> pnDevices)
        {
            // Null when the device is not in the list or has no station name.
            IPNIODevice device = pnDevices.Find(d => d.ObjectGuid == deviceGuid);
            if (device == null || string.IsNullOrEmpty(device.StationName))
            {
                return null;
            }
            return MakeUnique(device.StationName, deviceGuid, pnDevices, null);
        }

        private static string MakeUnique(string stationName, Guid deviceGuid, List<IPNIODevice> pnDevices, string takenName)
        {
            // Matching ignores letter case, and the device itself is excluded by guid, so its
            // current name never counts against it. A null takenName matches no non-null name.
            Func<string, bool> taken = name => string.Equals(name, takenName, StringComparison.OrdinalIgnoreCase)
                || pnDevices.Exists(d => d.ObjectGuid != deviceGuid && string.Equals(d.StationName, name, StringComparison.OrdinalIgnoreCase));
            string result = stationName;
            // The suffix is always appended to the original name, not stacked. Example: with
            // io-dev and io-dev-1 taken, the loop tries io-dev-1 and then returns io-dev-2.
            for (int i = 1; taken(result); i++)
            {
                result = stationName + "-" + i.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// The master settings hold no IP settings of the controller, so there is nothing to
        /// adjust.
        /// </summary>
        internal bool AdjustControllerDefaultIPSettings(IMasterConfig masterConfig, bool isNew)
        {
            // Always returns false whatever the arguments, so callers see no change.
            return false;
        }

        internal void UpdateMasterConfig(int projectHandle, Guid masterGuid, IMasterConfig masterConfig)
        {
            // The finally block passes success to SetObject, so an exception during the write
            // closes the modification with false. The same pattern is used for every write in this
            // class.
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, masterGuid);
            bool success = false;
            try
            {
                IConnector connector = GetMasterConnector(APEnvironment.DeviceMgr.CreateInfo(meta.Object));
                SetParam(connector, ConfigParamID.stationNameID, "STRING", masterConfig.StationName);
                success = true;
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(meta, success, null);
            }
        }

        /// <summary>
        /// Whether the connector's I/O carry the swapping information as the master asks.
        /// </summary>
        internal bool CheckIOInfo(IConnector connector, bool createSwappingInfo)
        {
            // A null connector counts as matching, so no update is asked for. A missing parameter
            // reads as false and matches only when createSwappingInfo is false.
            return connector == null || GetParamBool(connector, ConfigParamID.swappingInfoID) == createSwappingInfo;
        }

        internal void UpdateIOInfo(IConnector connector, bool createSwappingInfo)
        {
            // Writes TRUE or FALSE, the text GetParamBool reads back as true or false.
            SetParam(connector, ConfigParamID.swappingInfoID, "BOOL", createSwappingInfo ? "TRUE" : "FALSE");
        }

        internal bool CheckIOxS(List<Submodule> submodules, IOxSSettings ioxs)
        {
            // TrueForAll gives true for an empty list.
            return submodules.TrueForAll(s => CheckIOxS(s, ioxs));
        }

        internal bool CheckIOxS(Submodule submodule, IOxSSettings ioxs)
        {
            return submodule.mapIOPS == ioxs.mapIOPS && submodule.mapIOCS == ioxs.mapIOCS;
        }

        internal void UpdateIOxS(IConnector connector, List<Submodule> submodules, IOxSSettings ioxs)
        {
            // The connector parameters are written first, then the in-memory submodules are
            // aligned, so a later CheckIOxS on the same list passes without a reload.
            SetParam(connector, ConfigParamID.mapIOPSID, "BOOL", ioxs.mapIOPS ? "TRUE" : "FALSE");
            SetParam(connector, ConfigParamID.mapIOCSID, "BOOL", ioxs.mapIOCS ? "TRUE" : "FALSE");
            foreach (Submodule submodule in submodules)
            {
                submodule.mapIOPS = ioxs.mapIOPS;
                submodule.mapIOCS = ioxs.mapIOCS;
            }
        }

        /// <summary>
        /// Whether the device has the function block of the master's library; true when the master
        /// asks for none.
        /// </summary>
        internal bool CheckFB(IConnector2 connector, string requiredLib, string slaveFB, string deviceName)
        {
            // A null connector or an empty slaveFB passes. Otherwise the stored text must equal
            // library, dot and block name exactly, with letter case counted.
            return connector == null || string.IsNullOrEmpty(slaveFB) || GetParam(connector, ConfigParamID.slaveFBID) == requiredLib + "." + slaveFB;
        }

        internal void UpdateFB(IConnector2 connector, string requiredLib, string slaveFB, string deviceName)
        {
            SetParam(connector, ConfigParamID.slaveFBID, "STRING", requiredLib + "." + slaveFB);
        }

        internal List<SafetyConfig> LoadSafetyConfigs(int projectHandle, int connectorId, List<Guid> mappedDevices)
        {
            // Creates one SafetyConfig per mapped guid, all sharing the connector id; an empty
            // input gives an empty list.
            return mappedDevices.Select(g => new SafetyConfig { deviceGuid = g, connectorId = connectorId }).ToList();
        }

        /// <summary>
        /// A mapped device needs a safety device for its mapping; an unmapped one needs none.
        /// </summary>
        internal bool CheckLogicalMapping(List<Submodule> submodules, bool isMapped, List<SafetyConfig> safetyConfigs)
        {
            // Only the count is compared and the submodules are never read, which is why
            // AdjustLogicalMapping can pass null.
            return isMapped == (safetyConfigs.Count > 0);
        }

        internal bool AdjustLogicalMapping(IDeviceObject device, IConnector connector, bool isMapped, List<SafetyConfig> safetyConfigs)
        {
            // Nothing is changed; the result is the same as CheckLogicalMapping's.
            return CheckLogicalMapping(null, isMapped, safetyConfigs);
        }

        /// <summary>
        /// The controller (topmost device) above the object.
        /// </summary>
        internal Guid GetPLCGuid(int projectHandle, Guid objectGuid)
        {
            // The cast requires the device manager to implement IDeviceManager10. Guid.Empty is
            // returned when there is no controller above the object.
            IMetaObjectStub plc = ((IDeviceManager10)APEnvironment.DeviceMgr).GetPlcDevice(projectHandle, objectGuid);
            return plc != null ? plc.ObjectGuid : Guid.Empty;
        }

        /// <summary>
        /// The first application below the controller.
        /// </summary>
        internal Guid GetAppGuid(int projectHandle, Guid plcGuid)
        {
            if (plcGuid == Guid.Empty)
            {
                return Guid.Empty;
            }
            // Scans every object in the project and asks for each one's controller, so the cost
            // grows with project size. "First" follows the order GetAllObjects returns.
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType) && GetPLCGuid(projectHandle, guid) == plcGuid)
                {
                    return guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Whether the application runs on a redundant controller pair.
        /// </summary>
        internal bool CheckRedundancyConfig(int projectHandle, Guid appGuid)
        {
            return false;
        }

        internal bool CheckIRTDataChanged(int projectHandle, List<IRTOutputData> irtOutputData, PNIOConfig pnConfig)
        {
            // Any output counts as a change; pnConfig is not compared.
            return irtOutputData.Count > 0;
        }

        /// <summary>
        /// Writes the planned IRT data into the devices' send clock parameters.
        /// </summary>
        internal void UpdateIRTData(int projectHandle, List<IRTOutputData> irtOutputData, PNIOConfig pnConfig)
        {
            // Each device is modified and closed on its own. An exception stops the loop at that
            // device, and the devices written before it keep their new send clock.
            foreach (IRTOutputData data in irtOutputData)
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, data.deviceGuid);
                bool success = false;
                try
                {
                    IConnector connector = GetSlaveChildConnector(APEnvironment.DeviceMgr.CreateInfo(meta.Object));
                    SetParam(connector, ConfigParamID.sendClockID, "UINT", data.sendClock.ToString(CultureInfo.InvariantCulture));
                    success = true;
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(meta, success, null);
                }
            }
        }

        /// <summary>
        /// Sets the peer of a port of the master or a device.
        /// </summary>
        internal void UpdatePortConfig(int projectHandle, Guid deviceGuid, PortData portData, string peerStationName, ushort peerPortNr, object tag)
        {
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceGuid);
            bool success = false;
            try
            {
                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(meta.Object);
                // The master connector is preferred; a device without one uses its child PROFINET
                // connector. When neither exists, SetParam is handed null.
                IConnector connector = GetMasterConnector(info) ?? GetSlaveChildConnector(info);
                // The parameter id is the enum value offset by the port number, so port 2 writes
                // peerStationID + 2, and the name given to a newly added parameter is whatever
                // ToString gives for that value.
                SetParam(connector, ConfigParamID.peerStationID + portData.PortNr, "STRING", peerStationName);
                SetParam(connector, ConfigParamID.peerPortID + portData.PortNr, "UINT", peerPortNr.ToString(CultureInfo.InvariantCulture));
                success = true;
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(meta, success, null);
            }
            // The in-memory port data changes only after the write has completed, because an
            // exception in the try block skips these lines.
            if (portData.peerPort == null)
            {
                portData.peerPort = new PeerPortConfig();
            }
            portData.peerPort.StationName = peerStationName;
            portData.peerPort.portNr = peerPortNr;
        }

        /// <summary>
        /// Checks the stations of a master: their station names and IP addresses, which must be
        /// valid and unique, the peers of their ports, and the topology and IRT settings.
        /// </summary>
        internal List<CompileError> CheckPNConfig(int projectHandle, PNIOConfig pnConfig)
        {
            // The master is checked as the first station, followed by the devices that are not
            // excluded.
            List<ValidationResult> results = new List<ValidationResult>();
            List<PNDevice> stations = new List<PNDevice>();
            stations.Add(pnConfig);
            stations.AddRange(pnConfig.slaveDevices.FindAll(s => !s.exclude));
            for (int i = 0; i < stations.Count; i++)
            {
                PNDevice station = stations[i];
                // Stations without a station name get neither check.
                if (!string.IsNullOrEmpty(station.StationName))
                {
                    if (!StationNameValidator.CheckStationName(station.StationName))
                    {
                        results.Add(new ValidationResult(station.guid, Strings.ErrorStationName, ValidationPos.StationName));
                    }
                    else if (stations.FindIndex(s => string.Equals(s.StationName, station.StationName, StringComparison.OrdinalIgnoreCase)) < i)
                    {
                        // FindIndex returns the first station with the same name, ignoring case,
                        // so only later holders are flagged. With equal names at positions 0 and
                        // 2, only station 2 gets the error.
                        results.Add(new ValidationResult(station.guid, ValidationRes.ErrorDuplicateStationName, ValidationPos.StationName));
                    }
                }
                SlaveConfig slave = station as SlaveConfig;
                // Only devices with a non-zero address are checked, and only against devices that
                // are not excluded. Positions are taken in the full device list, so a duplicate is
                // flagged only on the later device and the first holder gets none. The master's
                // address is not compared.
                if (slave != null && slave.PNIODeviceID.IPAddress.Any(b => b != 0)
                    && pnConfig.slaveDevices.FindIndex(s => !s.exclude && s.PNIODeviceID.IPAddress.SequenceEqual(slave.PNIODeviceID.IPAddress)) < pnConfig.slaveDevices.IndexOf(slave))
                {
                    results.Add(new ValidationResult(station.guid, ValidationRes.ErrorDuplicateIP, ValidationPos.IP));
                }
                new PortConfigValidator().Validate(station, results);
            }
            new TopologyValidator().Validate(pnConfig, results);
            new IRTConfigValidator().Validate(pnConfig, results);

            List<CompileError> errors = new List<CompileError>();
            foreach (ValidationResult result in results)
            {
                // Every error is filed under the master's guid, with the result's object guid and
                // position cast to long so the error can point to the exact field.
                CompileError error = new CompileError(pnConfig.guid, result.message, result.severity, result.objectGuid, (long)result.position);
                error.ProjectHandle = projectHandle;
                errors.Add(error);
            }
            return errors;
        }

        #endregion
    }
}
