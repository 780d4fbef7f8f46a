/*
 * Keeps PROFIBUS DP master and slave configurations consistent in the primary project and ties
 * them to online events. OnAllSystemInstancesAvailable subscribes the handlers. Project-structure
 * changes then feed ProcessChanges, which gives fresh added slaves a free station address, raises
 * the master's highest station address when needed and re-checks a parameter-structure bit.
 * Compile runs CheckMasterData for the masters on the compiled application's PLC and stores the
 * errors. After a create download or a non-origin reset, the user is asked whether to initialise
 * the bus and the answer is written online. A per-master MD5 hash of the serialised configuration
 * decides which of two prompts appears.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PropertyModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    /// <summary>
    /// Handlers, configManager and masterGuids only exist after OnAllSystemInstancesAvailable has
    /// run, so that call must come before any event reaches this class.
    /// </summary>
    [TypeGuid("{46414195-C234-49e9-A9F1-5E3221A8B810}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorProfibus.Config.IProfibusConfigController")]
    public class ProfibusConfigController : IProfibusConfigController, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Parameter id on a master's DpMaster host parameter set, read as a bool. When it is true,
        /// login hooks the reset event and GetBusConfigConfirmation prompts for that connector.
        /// </summary>
        private const long IdOnlineConfigCheck = 2147483650L;
        /// <summary>
        /// Parameter id on the master's DpMaster host parameter set that receives the user's yes/no
        /// answer through an online write in ConfirmOnline.
        /// </summary>
        private const long IdBuildBus = 2147483651L;
        /// <summary>
        /// Value of DeviceIdentification.Type that ProcessChanges treats as a slave; devices of any
        /// other type are ignored there.
        /// </summary>
        private const int SlaveDeviceType = 33;
        private ConfigManager configManager;
        private GsdFileBuffer gsdBuffer = new GsdFileBuffer();
        /// <summary>
        /// Device buffer built with CheckIsMaster as its filter; its DeviceGuids are the masters
        /// iterated by login, reset, download, plug, change and compile handling.
        /// </summary>
        private IDeviceManagerBuffer masterGuids;
        /// <summary>
        /// Uppercase hex MD5 string of the last configuration the user accepted, keyed by master
        /// object GUID. It is written only on a Yes answer, compared on the next create download,
        /// and cleared when the primary project switches.
        /// </summary>
        private Dictionary<Guid, string> _onlineConfigChecksums = new Dictionary<Guid, string>();
        /// <summary>
        /// Application whose reset event was hooked at the last login; logout unhooks it and sets
        /// this back to null.
        /// </summary>
        private Core.Online.IOnlineApplication9 _onlineApp;
        /// <summary>
        /// Project structure of the current primary project whose Changed event is routed to
        /// ProjectChanged.
        /// </summary>
        private IProjectStructure ps;
        /// <summary>
        /// Set while ProjectChanged processes a batch, so Changed events raised during that work
        /// are skipped instead of being processed recursively.
        /// </summary>
        private bool inConfigUpdate;
        /// <summary>
        /// GUID of the application last seen in OnCompile; used as the key for clearing and adding
        /// device manager messages.
        /// </summary>
        private Guid applicationGuid = Guid.Empty;

        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LanguageModelMgr.BeforeCompile += OnCompile;
            masterGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(CheckIsMaster);
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnPrimaryProjectSwitched;
            this.configManager = new ConfigManager();
            APEnvironment.DeviceMgr.DevicePlugged += OnDevicePlugged;
            APEnvironment.DeviceMgr.DevicePlugging += OnDevicePlugging;
            APEnvironment.OnlineMgr.AfterApplicationDownload2 += AfterApplicationDownload;
            APEnvironment.OnlineMgr.AfterApplicationLogin += AfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += AfterApplicationLogout;
        }

        internal ConfigManager ConfigManager { get { return configManager; } }

        #region "properties"

        /// <summary>
        /// Setting this replaces the set of masters that every handler iterates; ProjectChanged
        /// also tolerates it being null.
        /// </summary>
        public IDeviceManagerBuffer MasterGuids
        {
            get { return masterGuids; }
            set { masterGuids = value; }
        }
        #endregion

        /// <summary>
        /// A device counts as a master when it has at least one connector of module type DpMaster.
        /// </summary>
        private bool CheckIsMaster(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(ModuleTypeIds.DpMaster, null).Count > 0;
        }

        internal GsdFileBuffer GsdBuffer
        {
            get { return gsdBuffer; }
        }

        /// <summary>
        /// Unhooks the reset handler from the application hooked at login, so no reset prompts
        /// arrive after logout.
        /// </summary>
        private void AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (_onlineApp is not null)
            {
                _onlineApp.AfterApplicationReset -= AfterApplicationReset;
                _onlineApp = null;
            }
        }

        /// <summary>
        /// Hooks AfterApplicationReset for the logged-in application only if a master on the same
        /// PLC has the online check flag set on a DpMaster connector. The method returns after the
        /// first successful hook, so several qualifying masters still give one subscription per
        /// login.
        /// </summary>
        private void AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            foreach (IDeviceManagerInfo affectedMaster in FindAffectedProfibusMaster(e.GuidObject))
            {
                if (affectedMaster is not null)
                {
                    foreach (IConnector masterHost in affectedMaster.FindConnectors(ModuleTypeIds.DpMaster, null))
                    {
                        ParameterSetAdapter adapter = new ParameterSetAdapter(masterHost.HostParameterSet as IParameterSet2);
                        if (adapter.ReadBool(IdOnlineConfigCheck) == true)
                        {
                            // If the application is not an IOnlineApplication9, the cast gives
                            // null and the search continues with the next connector.
                            _onlineApp = APEnvironment.OnlineMgr.GetApplication(e.GuidObject) as Core.Online.IOnlineApplication9;
                            if (_onlineApp is not null)
                            {
                                _onlineApp.AfterApplicationReset += AfterApplicationReset;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any reset except ResetOption.Origin prompts for each affected master. checkBusConfig is
        /// false, so no hash is compared and the plain prompt is shown.
        /// </summary>
        private void AfterApplicationReset(object sender, Core.Online.OnlineResetEventArgs e)
        {
            if (e.Option != ResetOption.Origin)
                foreach (IDeviceManagerInfo affectedMaster in FindAffectedProfibusMaster(e.ObjectGuid))
                {
                    if (affectedMaster is not null)
                    {
                        GetBusConfigConfirmation(affectedMaster, e.ObjectGuid, checkBusConfig: false);
                    }
                }
        }

        /// <summary>
        /// Lazily yields the masters whose PLC, resolved by ConfigManager.GetPLCGuid, equals the
        /// PLC of the given application. Nothing is yielded when there are no masters or no primary
        /// project. Being an iterator, it does the lookups only as the caller enumerates.
        /// </summary>
        private IEnumerable<IDeviceManagerInfo> FindAffectedProfibusMaster(Guid applicationGuid)
        {
            if (masterGuids.DeviceGuids.Count > 0)
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject is not null)
                {
                    Guid plcGuid = ConfigManager.GetPLCGuid(primaryProject.Handle, applicationGuid);
                    // Iterate Profibus masters
                    foreach (Guid masterGuid in masterGuids.DeviceGuids)
                    {
                        if (ConfigManager.GetPLCGuid(primaryProject.Handle, masterGuid) == plcGuid)
                        {
                            // Callers still test each yielded info for null before using it.
                            IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(primaryProject.Handle, masterGuid);
                            yield return masterInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a download of kind Create prompts, and then with checkBusConfig true, so the
        /// current configuration hash is compared with the last accepted one.
        /// </summary>
        private void AfterApplicationDownload(object sender, Core.Online.OnlineEventArgs e)
        {
            if (e is Core.Online.OnlineDownloadEventArgs download)
            {
                if (download.KindOf == KindOfDownloadCommand.Create)
                {
                    foreach (IDeviceManagerInfo affectedMaster in FindAffectedProfibusMaster(e.GuidObject))
                    {
                        if (affectedMaster is not null)
                        {
                            GetBusConfigConfirmation(affectedMaster, e.GuidObject, checkBusConfig: true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles each DpMaster connector of the master whose online check flag is true. It
        /// optionally hashes the configuration and compares it with the stored hash, then prompts.
        /// On Yes it stores the hash, and in every case it writes the answer online.
        /// busConfigChanged only becomes true when a hash for this master was stored earlier, so
        /// the first create download after a project switch shows the plain prompt. The
        /// applicationGuid argument is returned unchanged.
        /// </summary>
        private Guid GetBusConfigConfirmation(IDeviceManagerInfo masterInfo, Guid applicationGuid, bool checkBusConfig)
        {
            foreach (IConnector masterHost in masterInfo.FindConnectors(ModuleTypeIds.DpMaster, null))
            {
                ParameterSetAdapter masterPrmSet = new ParameterSetAdapter(masterHost.HostParameterSet as IParameterSet2);
                if (masterPrmSet.ReadBool(IdOnlineConfigCheck) == true)
                {
                    bool busConfigChanged = false;
                    string currentChecksum = string.Empty;
                    if (checkBusConfig)
                    {
                        byte[] checksum = CreateConfigChecksum(masterInfo);
                        StringBuilder sb = new StringBuilder();
                        // Each byte becomes two uppercase hex digits, so the 16-byte MD5 hash
                        // gives a 32-character string; for example bytes 0x0A and 0xFF give
                        // "0AFF".
                        foreach (byte b in checksum)
                        {
                            sb.AppendFormat("{0:X2}", b);
                        }
                        currentChecksum = sb.ToString();
                        if (_onlineConfigChecksums.ContainsKey(masterInfo.ObjectGuid))
                            busConfigChanged = _onlineConfigChecksums[masterInfo.ObjectGuid] != currentChecksum;
                    }
                    string deviceName = masterInfo.Object.MetaObject.Name;
                    bool opened = GetUserConfirmation(busConfigChanged, deviceName);
                    if (opened)
                    {
                        // With checkBusConfig false no hash was computed yet, so it is computed
                        // here. The stored hash then matches the configuration the user accepted.
                        if (string.IsNullOrEmpty(currentChecksum))
                        {
                            byte[] checksum = CreateConfigChecksum(masterInfo);
                            StringBuilder sb = new StringBuilder();
                            foreach (byte b in checksum)
                            {
                                sb.AppendFormat("{0:X2}", b);
                            }
                            currentChecksum = sb.ToString();
                        }
                        _onlineConfigChecksums[masterInfo.ObjectGuid] = currentChecksum;
                    }
                    // The answer is written whether the user chose Yes or No; a No writes false to
                    // the IdBuildBus parameter.
                    IDataElement2 dataElement = masterHost.HostParameterSet.GetParameter(IdBuildBus) as IDataElement2;
                    if (dataElement is not null)
                    {
                        ConfirmOnline(applicationGuid, dataElement, opened);
                    }
                }
            }
            return applicationGuid;
        }

        /// <summary>
        /// Picks the changed-configuration prompt or the plain one, both Yes/No with No as default
        /// and each with its own key string. Only an explicit Yes returns true.
        /// </summary>
        private static bool GetUserConfirmation(bool busConfigChanged, string deviceName)
        {
            PromptResult result = PromptResult.No;
            if (busConfigChanged)
            {
                string message = string.Format(Strings.ConfirmBusInit_ConfigChanged, deviceName);
                result = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No, "ConfirmBusInit_ConfigChanged");
            }
            else
            {
                string message = string.Format(Strings.ComfirmBusInit, deviceName);
                result = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No, "ConfirmBusInit");
            }
            return (result == PromptResult.Yes);
        }

        /// <summary>
        /// Writes initBus to the online variable behind param. CreateWatch gives a variable
        /// reference and PreparedValue stages the value. WriteVariables is given the device's
        /// PreparedVarRefs, then Release frees the reference. Connection errors and any other
        /// exception are shown to the user rather than thrown.
        /// </summary>
        private void ConfirmOnline(Guid appGuid, IDataElement2 param, bool initBus)
        {
            IOnlineDevice2 onlineDev = null;
            try
            {
                onlineDev = APEnvironment.OnlineMgr.GetApplication(appGuid).OnlineDevice as IOnlineDevice2;
                if (param is not null && param.CanWatch)
                {
                    IOnlineVarRef var = param.CreateWatch();
                    var.PreparedValue = initBus;
                    onlineDev.WriteVariables(onlineDev.PreparedVarRefs);
                    var.Release();
                }
            }
            catch (OnlineManagerException onlineEx)
            {
                APEnvironment.MessageService.Error(string.Format(Strings.ErrorDeviceConnection, onlineEx.Message), "ErrorConnectDevice");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(string.Format(Strings.UnexpectedError, ex.Message), "Exception");
            }
            finally
            {
                try
                {
                    // Disconnect runs even after a failed write so this call leaves no open
                    // connection; errors while disconnecting are ignored so the message already
                    // shown stays the only one.
                    if (onlineDev is not null && onlineDev.IsConnected)
                    {
                        onlineDev.Disconnect();
                    }
                }
                catch (Exception) { }
            }
        }

        #region Event handlers

        /// <summary>
        /// Requires a primary project, since PrimaryProject is dereferenced directly.
        /// OnDevicePlugged catches the resulting exception, and OnPrimaryProjectSwitched reads this
        /// only after checking newProject.
        /// </summary>
        private static int PrimaryProjectHandle
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        private void OnDevicePlugging(object sender, DeviceCancelEventArgs e)
        {
        }

        /// <summary>
        /// Reacts to a device plugged into the primary project while masters exist. It loads the
        /// SlaveConfig of the device's parent and, if CheckAdjustPrmStructureBit reports a
        /// mismatch, updates that parent's parameter structure bit. Exceptions are swallowed and do
        /// not propagate to the plug operation.
        /// </summary>
        private void OnDevicePlugged(object sender, DeviceEventArgs e)
        {
            try
            {
                if (PrimaryProjectHandle == e.ProjectHandle)
                {
                    // Check, of an DeviceObject was plugged 
                    if (masterGuids.DeviceGuids.Count > 0)
                    {
                        IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(e.ProjectHandle, e.ObjectGuid);
                        // Only devices for which GetModuleChildConnector finds a connector are
                        // handled; their parent is the device whose config is loaded and updated.
                        if (ConfigManager.GetModuleChildConnector(deviceInfo) is not null)
                        {
                            ProfibusData data = new ProfibusData();
                            Guid masterGuid = deviceInfo.Object.MetaObject.ParentObjectGuid;
                            IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(e.ProjectHandle, masterGuid);
                            SlaveConfig config = data.LoadSlaveConfig(masterInfo, true);
                            if (config is not null)
                            {
                                bool configNewPrmStruct = false;
                                if (ProfibusConfigController.CheckAdjustPrmStructureBit(config, out configNewPrmStruct))
                                {
                                    data.UpdateSlavePrmStruct(e.ProjectHandle, masterGuid, configNewPrmStruct);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion

        /// <summary>
        /// Moves the Changed subscription from the old project structure to that of the new primary
        /// project. It drops the stored hashes, which belong to the old project's masters. With no
        /// new project, the old subscription is still removed.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (ps is not null)
            {
                ps.Changed -= ProjectChanged;
                ps = null;
            }
            if (newProject is not null)
            {
                ps = APEnvironment.ObjectMgr.GetProjectStructure(PrimaryProjectHandle);
                ps.Changed += ProjectChanged;
                _onlineConfigChecksums.Clear();
            }
        }

        /// <summary>
        /// Runs only when not already inside an update and masters exist. It reduces the batch to
        /// added, plugged or deplugged devices and explicit connectors, then passes them to
        /// ProcessChanges.
        /// </summary>
        private void ProjectChanged(object sender, PSChangedEventArgs e)
        {
            if (!inConfigUpdate)
            {
                inConfigUpdate = true;
                try
                {
                    if (MasterGuids is not null && MasterGuids.DeviceGuids.Count > 0)
                    {
                        // The outer FindAll keeps only changes for which e.FindChanges reports no
                        // PersistentChange entry for the same node and action.
                        IPSChange[] changes = Array.FindAll(Array.FindAll(e.Changes, match =>
                        ((match.Action == PSChangeAction.AddMetaObjAndObj
                            || match.Action == PSChangeAction.PlugMetaObjectAndObject
                            || match.Action == PSChangeAction.DeplugMetaObjectAndObject)
                        && (typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType)
                            || typeof(IExplicitConnector).IsAssignableFrom(match.AffectedNode.ObjectType)))
                        ), match => e.FindChanges(match.AffectedNode, FindChangesFlags.PersistentChange, match.Action).Length == 0);
                        // The elapsed time of ProcessChanges is written only to debug output.
                        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                        sw.Start();
                        this.ProcessChanges(changes);
                        sw.Stop();
                        System.Diagnostics.Debug.WriteLine("update-config-time: " + sw.ElapsedMilliseconds);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported and not rethrown; the finally block clears the guard so
                    // later changes are processed again.
                    APEnvironment.MessageService.Error("Error adjusting config: " + ex.Message, "ErrorUpdateConfig");
                }
                finally
                {
                    inConfigUpdate = false;
                }
            }
        }

        /// <summary>
        /// Works in passes over the filtered changes. It first sorts them: added non-module slaves
        /// go to addSlaves, plugged ones to movedSlaves, and for module devices the parent GUID
        /// goes to invalidModules. It then collects used station addresses, places uninitialised
        /// new slaves, and raises the master's highest station address if a used address exceeds
        /// it. Last, it re-checks the structure bit of each queued parent.
        /// </summary>
        private void ProcessChanges(IPSChange[] changes)
        {
            Dictionary<Guid, IDeviceObject> addSlaves = new Dictionary<Guid, IDeviceObject>();
            Dictionary<Guid, IDeviceObject> movedSlaves = new Dictionary<Guid, IDeviceObject>();
            List<Guid> invalidModules = new List<Guid>();
            // handle PersistentChanges
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            // masterInfo and defaultWatchdogTime come from the parent of the first added or
            // plugged slave that has a station address parameter, and are then used for every
            // slave in the batch.
            IDeviceManagerInfo masterInfo = null;
            uint defaultWatchdogTime = 0;
            foreach (IPSChange change in changes)
            {
                if (change.AffectedNode is not null && primaryProject is not null &&
                    change.AffectedNode.ProjectHandle == primaryProject.Handle)
                {
                    IObject obj = change.AffectedNode.GetObject(false);
                    if (obj is IDeviceObject)
                    {
                        IDeviceObject device = (IDeviceObject)obj;
                        // Only devices whose identification type equals SlaveDeviceType are
                        // considered.
                        if (device.DeviceIdentification.Type == SlaveDeviceType)
                        {
                            if (device.DeviceIdentification is not IModuleIdentification)
                            {
                                // Deplug changes of non-module slaves skip this block and the
                                // module check below, so they are dropped.
                                if (change.Action == PSChangeAction.AddMetaObjAndObj || change.Action == PSChangeAction.PlugMetaObjectAndObject)
                                {
                                    //find StationAddress-Parameter and get Address
                                    foreach (IConnector slaveHost in device.Connectors)
                                    {
                                        IParameter stationAddressPrm = slaveHost.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
                                        if (stationAddressPrm is not null)
                                        {
                                            double stationAddress = ParameterUtil.GetNumeric(stationAddressPrm.Value);
                                            if (masterInfo is null)
                                            {
                                                masterInfo = APEnvironment.DeviceMgr.GetParent(slaveHost);
                                                // The watchdog default is read only when the parent
                                                // is a device; otherwise defaultWatchdogTime stays
                                                // 0.
                                                if (masterInfo.IsDevice)
                                                {
                                                    ProfibusData data = new ProfibusData();
                                                    defaultWatchdogTime = data.GetDefaultWatchdogTime(masterInfo.Object as IDeviceObject);
                                                }
                                            }
                                            if (change.Action == PSChangeAction.AddMetaObjAndObj)
                                            {
                                                // Keyed by object GUID, so a node appearing twice in
                                                // the batch is recorded once.
                                                addSlaves[change.AffectedNode.ObjectGuid] = device;
                                            }
                                            else if (change.Action == PSChangeAction.PlugMetaObjectAndObject)
                                            {
                                                movedSlaves[change.AffectedNode.ObjectGuid] = device;
                                            }
                                            // Only the first connector carrying a station address
                                            // parameter is used.
                                            break;
                                        }
                                    }
                                    // Added or plugged non-module slaves never reach the module
                                    // check below, even without a station address parameter.
                                    continue;
                                }
                            }
                            // A change to a module device queues its parent GUID once, whatever
                            // the action, including deplug.
                            if (device.DeviceIdentification is IModuleIdentification)
                            {
                                Guid masterGuid = obj.MetaObject.ParentObjectGuid;
                                if (!invalidModules.Contains(masterGuid))
                                {
                                    invalidModules.Add(masterGuid);
                                }
                            }
                        }
                    }
                }
            }

            // check corrected stationAddress
            List<int> stationAddresses = new List<int>();
            // Used addresses are gathered only when new slaves must be placed. They are the
            // master's own address from each DpMaster connector with a master parameter set, plus
            // the addresses of existing slaves.
            if (addSlaves.Count > 0)
            {
                ProfibusData data = new ProfibusData();
                if (masterInfo is not null)
                {
                    // get stationAddresses from Master
                    foreach (IConnector masterHost in masterInfo.FindConnectors(ModuleTypeIds.DpMaster, null))
                    {
                        if (masterHost.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id))
                        {
                            DPBusParameterSet masterPrmSet = new DPBusParameterSet();
                            masterPrmSet.Load(masterHost);
                            stationAddresses.Add(masterPrmSet.stationAddress);
                        }
                    }
                }
                // get stationAddresses from other Slaves
                foreach (SlaveConfig configExisting in data.LoadSlaves(masterInfo is not null ? masterInfo.Object as IDeviceObject : null, false))
                {
                    // New slaves are left out so their current, possibly duplicate addresses are
                    // not counted as taken before they are placed.
                    if (!addSlaves.ContainsKey(configExisting.guid))
                        stationAddresses.Add(configExisting.comParameters.stationAddress);
                }
            }

            foreach (IDeviceObject addDevice in addSlaves.Values)
            {
                try
                {
                    // Slaves whose meta object already counts as initialised keep their settings;
                    // only fresh ones get an address and InitSlave.
                    if (!DeviceInitStatus.CheckInitialized(addDevice.MetaObject))
                    {
                        int oldAddress = 0;
                        // If several connectors carry the address parameter the last one wins;
                        // with none, oldAddress stays 0.
                        foreach (IConnector slaveHost in addDevice.Connectors)
                        {
                            IParameter stationAddressPrm = slaveHost.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
                            if (stationAddressPrm is not null)
                            {
                                oldAddress = (int)ParameterUtil.GetNumeric(stationAddressPrm.Value);
                            }
                        }
                        // If the current address is free, the slave keeps it, newAddress stays 0
                        // and it is passed to InitSlave as 0. If the address is taken, the lowest
                        // free address from 1 to 255 is chosen. For example, with addresses
                        // {1, 2, 3} taken, a slave that also has address 2 gets 4. Each kept or
                        // chosen address is reserved at once so later slaves in the same batch
                        // skip it. If all addresses from 1 to 255 are used, the result also stays
                        // 0.
                        int newAddress = 0;
                        if (stationAddresses.Contains(oldAddress))
                        {
                            for (int i = 1; i <= 255; i++)
                            {
                                if (!stationAddresses.Contains(i))
                                {
                                    newAddress = i;
                                    stationAddresses.Add(newAddress);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            stationAddresses.Add(oldAddress);
                        }
                        ProfibusData data = new ProfibusData();
                        IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(addDevice);
                        SlaveConfig config = data.LoadSlaveConfig(info, true);
                        bool configNewPrmStruct = false;
                        // configNewPrmStruct receives the computed structure value and
                        // addNewPrmStruct whether it differs from the stored bit; InitSlave gets
                        // both.
                        bool addNewPrmStruct = ProfibusConfigController.CheckAdjustPrmStructureBit(config, out configNewPrmStruct);
                        ProfibusUtil util = new ProfibusUtil(gsdBuffer);
                        util.InitSlave(addDevice, newAddress, defaultWatchdogTime, configNewPrmStruct, addNewPrmStruct);
                    }
                }
                catch
                {
                    // A failure for one slave is reported and the loop continues with the next.
                    APEnvironment.MessageService.Error("Error when initializing slave !", "ErrorInitSlave");
                }
            }

            // Plugged slaves keep their address. It is only added to the list, without duplicates,
            // so it counts toward the highest station address.
            foreach (IDeviceObject moveDevice in movedSlaves.Values)
            {
                int oldAddress = 0;
                foreach (IConnector slaveHost in moveDevice.Connectors)
                {
                    IParameter stationAddressPrm = slaveHost.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
                    if (stationAddressPrm is not null)
                    {
                        oldAddress = (int)ParameterUtil.GetNumeric(stationAddressPrm.Value);
                        if (!stationAddresses.Contains(oldAddress))
                            stationAddresses.Add(oldAddress);
                    }
                }
            }

            // hsa becomes the largest used address, or 0 for an empty list; master 1 with slaves 3
            // and 7 gives 7.
            int hsa = 0;
            foreach (int iStationAddress in stationAddresses)
            {
                if (iStationAddress > hsa)
                {
                    hsa = iStationAddress;
                }
            }
            if (masterInfo is not null)
            {
                IDeviceObject dg = masterInfo.Object as IDeviceObject;
                if (dg is not null)
                {
                    int hsaMaster = GetHighestStationAddress(dg);
                    // The master's value is only raised: with a stored 10 and a computed 7 nothing
                    // is written, with a computed 12 it becomes 12.
                    if (hsa > hsaMaster)
                        UpdateHighestStationAddress(hsa, dg);
                }
            }
            // update prmStructBit
            foreach (Guid iGuid in invalidModules)
            {
                ProfibusData data = new ProfibusData();
                IDeviceManagerInfo moduleInfo = APEnvironment.DeviceMgr.CreateInfo(primaryProject.Handle, iGuid);
                SlaveConfig config = data.LoadSlaveConfig(moduleInfo, true);
                bool configNewPrmStruct = false;
                if (ProfibusConfigController.CheckAdjustPrmStructureBit(config, out configNewPrmStruct))
                {
                    data.UpdateSlavePrmStruct(primaryProject.Handle, iGuid, configNewPrmStruct);
                }
            }
        }

        /// <summary>
        /// Acts only when slFlag has mask 8 set, userPrmData has at least three bytes, and byte 2
        /// of defaultUserPrmData has mask 8 set. The needed structure is true if userPrmData is
        /// longer than three bytes or any module has user or F parameters. prmStructure receives
        /// that value, and the method returns whether it differs from mask 8 of userPrmData[2]. For
        /// example, 5 bytes with byte 2 equal to 0 give prmStructure true and return true.
        /// Otherwise prmStructure is false and false is returned.
        /// </summary>
        internal static bool CheckAdjustPrmStructureBit(SlaveConfig slaveConfig, out bool prmStructure)
        {
            if (((slaveConfig.comParameters.slFlag & 8) > 0)
                && slaveConfig.slavePrmData.userPrmData.Length >= 3
                && (slaveConfig.slavePrmData.defaultUserPrmData[2] & 8) > 0)
            {
                bool configNewPrmStruct = (slaveConfig.slavePrmData.userPrmData[2] & 8) > 0;
                bool newPrmStruct = (slaveConfig.slavePrmData.userPrmData.Length > 3);
                foreach (ModuleDevice modDev in slaveConfig.modules)
                {
                    if (modDev.module.userParam is not null)
                        newPrmStruct = true;
                    if (modDev.module.fParam is not null)
                        newPrmStruct = true;
                }
                prmStructure = newPrmStruct;
                return configNewPrmStruct != newPrmStruct;
            }
            prmStructure = false;
            return false;
        }

        /// <summary>
        /// Writes the value as a decimal string into the hsa sub-element of each connector's master
        /// parameter set, on the meta object returned by GetObjectToModify. The finally block
        /// commits with SetObject whenever that object is still open for modification, even after a
        /// swallowed exception.
        /// </summary>
        private static void UpdateHighestStationAddress(int nStationAddress, IDeviceObject masterDevice)
        {
            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(masterDevice.MetaObject);
                if (metaObject is not null && metaObject.Object is IDeviceObject)
                {
                    foreach (IConnector masterHost in (metaObject.Object as IDeviceObject).Connectors)
                    {
                        if (masterHost.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id))
                        {
                            IParameter masterPrmParam = masterHost.HostParameterSet.GetParameter(MasterParams.MasterPrmSet.Id);
                            if (masterPrmParam is not null && masterPrmParam.SubElements.Contains(MasterPrmComponents.hsa.Name))
                            {
                                IDataElement hsaParam = masterPrmParam.SubElements[MasterPrmComponents.hsa.Name];
                                if (hsaParam is not null)
                                {
                                    hsaParam.Value = nStationAddress.ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                if (metaObject is not null && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
            }
        }

        /// <summary>
        /// Reads the hsa sub-element of the master parameter set, masked to its low byte, so 300
        /// gives 44. The last matching connector wins, and 0 is returned when none has it.
        /// </summary>
        private int GetHighestStationAddress(IDeviceObject masterDevice)
        {
            int iAddress = 0;
            foreach (IConnector masterHost in masterDevice.Connectors)
            {
                if (masterHost.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id))
                {
                    IParameter masterPrmParam = masterHost.HostParameterSet.GetParameter(MasterParams.MasterPrmSet.Id);
                    if (masterPrmParam is not null && masterPrmParam.SubElements.Contains(MasterPrmComponents.hsa.Name))
                    {
                        IDataElement hsaParam = masterPrmParam.SubElements[MasterPrmComponents.hsa.Name];
                        if (hsaParam is not null)
                        {
                            iAddress = (int)ParameterUtil.GetNumeric(hsaParam.Value) & 0xFF;
                        }
                    }
                }
            }
            return iAddress;
        }

        private void OnDevicePlugged(int projectHandle, Guid objectGuid)
        {
        }

        /// <summary>
        /// Errors of the latest compile check; cleared and refilled in OnCompile.
        /// </summary>
        List<CompileError> compileErrors = new List<CompileError>();


        /// <summary>
        /// Runs before each compile. It clears the GSD buffer and removes the messages stored
        /// earlier under the application GUID and this controller's type GUID. It then runs
        /// CheckMasterData for every master on the compiled application's PLC and stores the errors
        /// as device manager messages under that key. Nothing is checked without a primary project
        /// or message storage, and exceptions are reported, not rethrown.
        /// </summary>
        private void OnCompile(object sender, CompileEventArgs e)
        {
            try
            {
                this.gsdBuffer.Clear();
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject is not null)
                {
                    // check whether compile is started for the affected application
                    Guid plcGuid = ConfigManager.GetPLCGuid(primaryProject.Handle, e.ApplicationGuid);

                    IDeviceManagerMessageStorage storage = APEnvironment.DeviceMgr as IDeviceManagerMessageStorage;
                    if (storage is not null)
                    {
                        applicationGuid = e.ApplicationGuid;
                        storage.ClearMessages(applicationGuid, APEnvironment.ProfibusConfigControllerTypeGuid);
                        compileErrors.Clear();
                        ProfibusUtil cfgUtil = new ProfibusUtil(this.gsdBuffer);

                        compileErrors.Clear();
                        foreach (Guid masterGuid in masterGuids.DeviceGuids)
                        {
                            if (ConfigManager.GetPLCGuid(primaryProject.Handle, masterGuid) == plcGuid)
                            {
                                compileErrors.AddRange(cfgUtil.CheckMasterData(primaryProject.Handle, masterGuid));
                            }
                        }
                        foreach (CompileError compileError in compileErrors)
                        {
                            // Each error is filed under the master GUID it carries.
                            storage.AddMessage(applicationGuid, compileError.MasterGuid, APEnvironment.ProfibusConfigControllerTypeGuid, compileError);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                APEnvironment.MessageService.Error("Error validating config: " + ex.Message, "ErrorValidateConfig");
            }
        }

        /// <summary>
        /// Serialises the DpMaster connector's bus parameters as SDO data, for each such connector
        /// that has a master parameter set. Then, for every slave, it writes its communication
        /// parameters as SDO data and its user parameter bytes. For each module it adds optional
        /// user and F parameters and the I/O config. The whole stream is hashed with MD5, so any
        /// change in these bytes or their order changes the 16-byte result.
        /// </summary>
        private byte[] CreateConfigChecksum(IDeviceManagerInfo masterInfo)
        {
            MemoryStream bufferStream = new MemoryStream();
            BinaryWriter bufferWriter = new BinaryWriter(bufferStream);

            foreach (IConnector masterHost in masterInfo.FindConnectors(ModuleTypeIds.DpMaster, null))
            {
                if (masterHost.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id))
                {
                    DPBusParameterSet busParams = new DPBusParameterSet();
                    busParams.Load(masterHost);
                    var sdoData = ModularDevice.SDOBuilder.CreateSdoData(busParams);
                    bufferWriter.Write(sdoData);
                }
            }

            ProfibusData data = new ProfibusData();
            foreach (SlaveConfig slaveConfig in data.LoadSlaves(masterInfo.Object as IDeviceObject, true))
            {
                var sdoData = ModularDevice.SDOBuilder.CreateSdoData(slaveConfig.comParameters);
                bufferWriter.Write(sdoData);
                bufferWriter.Write(slaveConfig.slavePrmData.userPrmData);
                foreach (ModuleDevice modDevice in slaveConfig.modules)
                {
                    ModuleConfig modConfig = modDevice.module;
                    if (modConfig.userParam is not null)
                        bufferWriter.Write(modConfig.userParam);
                    if (modConfig.fParam is not null)
                        bufferWriter.Write(modConfig.fParam);
                    bufferWriter.Write(modConfig.ioConfig);
                }
            }
            // Flushing before ToArray ensures every written byte is in the stream that is hashed.
            bufferWriter.Flush();
            return System.Security.Cryptography.MD5.Create().ComputeHash(bufferStream.ToArray());
        }
    }
}
