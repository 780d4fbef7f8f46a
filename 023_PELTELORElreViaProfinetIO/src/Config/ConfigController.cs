/*
 * Keeps in-memory copies of the IO configuration of every master device (PNConfigs) and every
 * stand-alone PN device (PNDeviceConfigs) in the primary project, and keeps them in step with
 * project events. Structure changes go from ProjectChanged into ProcessChanges2. There CheckChange
 * marks the cached entries that are hit, RefreshPNConfig reloads them, and corrections are written
 * back to the device objects inside one undo compound action. Device updates run in two phases:
 * OnDeviceUpdating snapshots the old config into _config, _slaveConfig or _moduleConfig, and
 * OnDeviceUpdated restores it, with preparingUpdate, inSubDeviceUpdate and inUpdate guarding
 * re-entry. OnCompile, ValidateConfig and the load and task handlers rebuild the caches and
 * publish validation and IRT planning messages, and the watchpoint monitor switches diagnostics
 * online and offline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.ProfinetIO.IM;
using PELTELOR.ElreVia.ProfinetIO.IRTPlanning;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	/// <summary>
	/// Registered as a system instance under the same identifier that the TypeGuid field repeats.
	/// OnCompile uses that field as the category key when it clears and adds messages in the device
	/// manager message storage, so the attribute and the field must stay equal.
	/// </summary>
	[TypeGuid("{F5DD0250-DC02-4906-B025-DBC3BC450B27}")]
	[SystemInterface("PELTELOR.ElreVia.ProfinetIO.Config.IConfigController")]
	public class ConfigController : IConfigController, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Must equal the TypeGuid attribute on the class. OnCompile passes it to ClearMessages and
		/// AddMessage, so messages written under one value cannot be cleared under another.
		/// </summary>
		public static readonly Guid TypeGuid = new Guid("{F5DD0250-DC02-4906-B025-DBC3BC450B27}");
		/// <summary>
		/// Created at the end of OnAllSystemInstancesAvailable and then used by nearly every method
		/// here to load, check and update configurations.
		/// </summary>
		private ConfigManager configManager;
        /// <summary>
        /// Keyed by the object guid of each device in masterGuids. ReloadPNConfigs adds and removes
        /// entries, and RefreshPNConfig replaces an entry with a freshly loaded object when its
        /// reload flag is set.
        /// </summary>
        internal Dictionary<Guid, PNIOConfig> PNConfigs { get; private set;} = new Dictionary<Guid, PNIOConfig>();// Current Configs on Masters
        /// <summary>
        /// Keyed by the guid of each device in pnSlaveDeviceGuids. It holds only devices whose
        /// device connector and DeviceConfig could both be loaded; the rest are retried on every
        /// ReloadPNDevices call.
        /// </summary>
        internal Dictionary<Guid, DeviceConfig> PNDeviceConfigs { get; private set; } = new  Dictionary<Guid, DeviceConfig>();// Current Configs on PnDevices

		/// <summary>
		/// Filled by the device manager with every device that CheckIsMaster accepts;
		/// ReloadPNConfigs mirrors this set into PNConfigs.
		/// </summary>
		private IDeviceManagerBuffer masterGuids;
		/// <summary>
		/// Filled with every device that CheckIsPNSlaveDevice accepts; ReloadPNDevices mirrors it
		/// into PNDeviceConfigs, and ProcessChanges2 uses it to pick devices for AdjustConfig.
		/// </summary>
		private IDeviceManagerBuffer pnSlaveDeviceGuids;
		private ManufacturerIDData manufacturerID;

		/// <summary>
		/// Snapshot taken in OnDeviceUpdating and consumed in OnDeviceUpdated. That method checks
		/// _config, then _slaveConfig, then _moduleConfig, acts only on the first that is not null,
		/// and then clears all three.
		/// </summary>
		private PNIOConfig _config;
		private SlaveConfig _slaveConfig;
		private ModuleConfig _moduleConfig;
		/// <summary>
		/// True only while OnDeviceUpdated restores a snapshot. OnDevicePlugged and ProjectChanged
		/// skip their work while it is set, so the objects written during the restore are not
		/// reprocessed.
		/// </summary>
		private bool inUpdate = false;
		/// <summary>
		/// Set once a snapshot has been taken and cleared in the finally block of OnDeviceUpdated.
		/// While set, OnDeviceUpdating takes no further snapshot, so one pending snapshot is not
		/// overwritten by another.
		/// </summary>
		private bool preparingUpdate = false;
		/// <summary>
		/// Set around the nested UpdateDevdesc call for each slave. The updating and updated events
		/// that this call raises reach both handlers, which return early while this flag is set.
		/// </summary>
		private bool inSubDeviceUpdate = false;

		/// <summary>
		/// Its OnDeviceUpdated and OnDeviceUpdating handlers are subscribed to the same device
		/// manager events as this class's own handlers.
		/// </summary>
		private readonly UpdateProfinetIO updateIO = new UpdateProfinetIO();

		/// <summary>
		/// Replaced on every primary project switch; its start and stop events drive
		/// StartMonitoring and StopMonitoring.
		/// </summary>
		private WatchpointMonitor watchpointMonitor;
		/// <summary>
		/// Project structure of the current primary project; its Changed event feeds ProjectChanged
		/// and is unsubscribed before a switch.
		/// </summary>
		private IProjectStructure ps;
		/// <summary>
		/// Handle of the project that most recently became primary. UpdateSubmoduleConfig uses it
		/// to fetch objects, and OnPrimaryProjectSwitched compares it to decide whether closing a
		/// project clears the caches.
		/// </summary>
		private int projectHandle;
		/// <summary>
		/// True while a "PN Update" compound action is open. It lets BeginCompoundAction be called
		/// at most once per pass, tells the finally blocks to call EndCompoundAction, and makes
		/// ProjectChanged ignore the structure events caused by the writes made inside the action.
		/// </summary>
		private bool transActionStarted;

        /// <summary>
        /// Runs once all system instances exist and wires this controller to project load, compile,
        /// device plug and task configuration events. It also creates both device buffers from the
        /// connector predicates, and it subscribes the device update handlers only when the GSDML
        /// converter flag createPNIO2 is set.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(objectManager_ProjectLoadFinished);
            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnCompile);
            // The predicate keeps a device when it has at least one Parent connector of type 80;
            // the device manager keeps the buffer current as devices come and go.
            this.masterGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(this.CheckIsMaster));
            this.pnSlaveDeviceGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(this.CheckIsPNSlaveDevice));
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(this.OnPrimaryProjectSwitched);
            APEnvironment.DeviceMgr.DevicePlugged += new DeviceEventHandler(this.OnDevicePlugged);
            APEnvironment.DeviceMgr.DevicePlugging += new DeviceCancelEventHandler(this.OnDevicePlugging);
            APEnvironment.LanguageModelMgr.TaskConfigChanged += new CompileEventHandler(this.OnTaskConfigChanged);
            // Without this flag, neither this class's nor updateIO's update handlers are attached,
            // so no snapshot or restore takes place during device updates.
            if (GsdmlDeviceDescriptionConverter.createPNIO2)
            {
                APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(this.OnDeviceUpdated);
                APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(this.OnDeviceUpdating);
                // Added after this class's own handlers, so when the events fire, this class's
                // handlers run first, in subscription order.
                APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(this.updateIO.OnDeviceUpdated);
                APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(this.updateIO.OnDeviceUpdating);
            }
            this.configManager = new ConfigManager();
            this.ManufacturerID = new ManufacturerIDData();
        }

		internal ConfigManager ConfigManager
		{
			get
			{
				return configManager;
			}
		}

		/// <summary>
		/// Replacing the buffer changes which devices ReloadPNConfigs keeps in PNConfigs on its
		/// next call.
		/// </summary>
		public IDeviceManagerBuffer MasterGuids
		{
			get
			{
				return masterGuids;
			}
			set
			{
				masterGuids = value;
			}
		}

		public IDeviceManagerBuffer PNSlaveDeviceGuids
		{
			get
			{
				return pnSlaveDeviceGuids;
			}
			set
			{
				pnSlaveDeviceGuids = value;
			}
		}

		internal ManufacturerIDData ManufacturerID {
			get
			{
				return manufacturerID;
			}
			set
			{
				manufacturerID = value;
			}
		}

		/// <summary>
		/// Read fresh on each access, so handlers always compare against the project that is
		/// primary at that moment rather than a stored handle.
		/// </summary>
		private static int PrimaryProjectHandle
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}

		/// <summary>
		/// First phase of a device update. When a device in the primary project is about to be
		/// updated, it stores the current configuration so OnDeviceUpdated can restore it onto the
		/// new description. Only one snapshot is taken per update cycle.
		/// </summary>
		internal void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
		{
			Guid objectGuid = e.ObjectGuid;
			int projectHandle = e.ProjectHandle;
            if ((PrimaryProjectHandle == projectHandle))
            {
                // A pending snapshot or a nested update started from this handler both suppress
                // any new snapshot.
                if (!preparingUpdate)
                {
                    if (!inSubDeviceUpdate)
                        if (APEnvironment.ConfigController.MasterGuids.DeviceGuids.Count > 0)
                        {
                            UpdateManager2 updateMgr = new UpdateManager2();
                            // The updated device is itself a master. A snapshot of the whole
                            // master is taken only when the identification passed with the event
                            // is a PNIO2 master and the device as currently stored is not.
                            if (APEnvironment.ConfigController.MasterGuids.DeviceGuids.Contains(objectGuid))
                            {
                                bool oldIsPNIO2 = ConfigManager.CheckIsPNIO2Master(e.DeviceIdentification);
                                IDeviceManagerInfo newInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, objectGuid);
                                bool newIsPNIO2 = ConfigManager.CheckIsPNIO2Master(newInfo);
                                if (oldIsPNIO2 && !newIsPNIO2)
                                {
                                    preparingUpdate = true;
                                    // The full master configuration, including its slaves, is
                                    // loaded from the device as it currently stands and kept until
                                    // OnDeviceUpdated.
                                    this._config = configManager.LoadUpdateConfig(newInfo);

                                    // Each slave that has no PNIO2 connector yet is moved to a
                                    // PNIO2 description first. A description that is not PNIO2 is
                                    // re-imported, and the slave is updated only if the
                                    // description or the re-import reports PNIO2.
                                    foreach (SlaveConfig slaveConfig in _config.slaveDevices)
                                    {
                                        if (!updateMgr.CheckHasPNIO2Connector(projectHandle, slaveConfig))
                                        {
                                            IDeviceDescription deviceDescription = APEnvironment.DeviceRepository.GetDevice(slaveConfig.deviceID);
                                            if (deviceDescription != null)
                                            {
                                                bool isPNIO2 = updateMgr.CheckIsPNIO2Devdesc(slaveConfig.deviceID, deviceDescription);
                                                if (!isPNIO2)
                                                {
                                                    isPNIO2 = updateMgr.TryReImport(projectHandle, slaveConfig, true);
                                                }
                                                if (isPNIO2)
                                                {
                                                    // The flag makes the nested updating and updated
                                                    // events from UpdateDevdesc return early; the
                                                    // finally block clears it even when the update
                                                    // throws.
                                                    inSubDeviceUpdate = true;
                                                    try
                                                    {
                                                        UpdateManager2.UpdateDevdesc(projectHandle, slaveConfig.guid, slaveConfig.deviceID);
                                                    }
                                                    finally
                                                    {
                                                        inSubDeviceUpdate = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The updated device is not a master, so it may be a slave or a
                                // module. Both checks below run, and both may take a snapshot;
                                // OnDeviceUpdated then prefers the slave snapshot.
                                IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, objectGuid);
                                IConnector slaveConnector = ConfigManager.GetSlaveChildConnector(deviceInfo);
                                // Slave case: the device has a slave child connector that is not
                                // PNIO2 yet, and that connector's parent is a PNIO2 master.
                                if (slaveConnector != null && !ConfigManager.CheckPNIO2Config(slaveConnector))
                                {// Check Changed GSD:
                                    IDeviceManagerInfo pnIODeviceInfo = APEnvironment.DeviceMgr.GetParent(slaveConnector);
                                    bool isPNIO2Master = ConfigManager.CheckIsPNIO2Master(pnIODeviceInfo);
                                    if (isPNIO2Master)
                                    {
                                        preparingUpdate = true;
                                        _slaveConfig = ConfigManager.LoadSlaveConfig(deviceInfo);
                                        // The slave's position under its master is stored with the
                                        // snapshot, together with its module list, because
                                        // LoadSlaveConfig alone does not fill them.
                                        _slaveConfig.deviceIndex = ConfigManager.GetDeviceIndex(pnIODeviceInfo, deviceInfo.ObjectGuid);
                                        _slaveConfig.moduleDevices = ConfigManager.LoadModules(deviceInfo);
                                    }
                                }
                                IConnector moduleConnector = ConfigManager.GetModuleChildConnector(deviceInfo);
                                // Module case: the module's child connector is not PNIO2, but the
                                // slot device it sits in has a PNIO2 slave child connector.
                                if (moduleConnector != null && !ConfigManager.CheckPNIO2Config(moduleConnector))
                                {// Check Changed GSD:
                                    IDeviceManagerInfo slotInfo = APEnvironment.DeviceMgr.GetParent(moduleConnector);
                                    IConnector slotChildConnector = ConfigManager.GetSlaveChildConnector(slotInfo);
                                    bool isPNIO2 = slotChildConnector != null && ConfigManager.CheckPNIO2Config(slotChildConnector);
                                    if (isPNIO2)
                                    {
                                        preparingUpdate = true;
                                        _moduleConfig = ConfigManager.LoadModule(deviceInfo);
                                        _moduleConfig.deviceIndex = ConfigManager.GetDeviceIndex(slotInfo, deviceInfo.ObjectGuid);
                                    }
                                }
                            }
                        }
                    }
			}
		}

		/// <summary>
		/// Collects a node and all of its descendants depth first, parent before children. For A
		/// with children B (which has child C) and D, the result is A, B, C, D.
		/// </summary>
		private List<IPSNode> GetChildrenRecursive(IPSNode node)
		{
			List<IPSNode> children = new List<IPSNode>();
			children.Add(node);

			foreach (IPSNode child in node.GetNodes())
			{
				children.AddRange(GetChildrenRecursive(child));
			}

			return children;
		}

		private void AbortUpdate(DeviceCancelEventArgs e)
		{
		}

		/// <summary>
		/// Second phase of a device update. It applies the snapshot taken in OnDeviceUpdating to
		/// the updated device, activating the PNIO2 connectors before handing the stored data to
		/// UpdateManager2.
		/// </summary>
		internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			int projectHandle = e.ProjectHandle;
			if ((PrimaryProjectHandle == projectHandle))
			{
				if (preparingUpdate)
					if (!inSubDeviceUpdate)
					{
                        // Set for the whole restore so that plug and structure events raised by
                        // the writes below are ignored by OnDevicePlugged and ProjectChanged.
                        inUpdate = true;
						try {
							if (_config != null)
							{
								Guid pluggedDevice = e.ObjectGuid;

								UpdateManager2 updateMgr = new UpdateManager2();

								IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pluggedDevice);

                                // For every PNIO2 Parent connector of type 80 on the updated
                                // master, each snapshot slave is switched to a PNIO2 child
                                // connector of type 81 whose GetParentDeviceGuid is still empty,
                                // meaning none of its slot adapters holds a module guid yet.
                                IList<IConnector> masterConnectors = info.FindConnectors(80, ConnectorRole.Parent);
                                foreach (IConnector masterConnector in masterConnectors)
                                {
                                    if (ConfigManager.CheckPNIO2Config(masterConnector))
                                    {// change states of new connectors:
                                        foreach (SlaveConfig slaveConfig in _config.slaveDevices)
                                        {
                                            IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);
                                            IList<IConnector> slaveConnectors = deviceInfo.FindConnectors(81, ConnectorRole.Child);
                                            foreach (IConnector slaveConnector in slaveConnectors)
                                            {
                                                if (ConfigManager.CheckPNIO2Config(slaveConnector) &&
                                                    GetParentDeviceGuid(slaveConnector) == Guid.Empty)
                                                {
                                                    ((IDeviceManager3)APEnvironment.DeviceMgr).ChangeActiveChildConnector(projectHandle, slaveConfig.guid, slaveConnector.ConnectorId);
                                                }
                                            }
                                        }
                                    }
                                }

                                // Writes the stored master configuration back only after the slave
                                // connectors have been switched, so the restored data reaches the
                                // new connectors.
                                updateMgr.RestoreConfig(projectHandle, pluggedDevice, _config);
							}
							else if (_slaveConfig != null)
							{
								UpdateManager2 updateMgr = new UpdateManager2();

								IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, _slaveConfig.guid);

                                // Slave case: every PNIO2 child connector of type 81 on the slave
                                // is made the active one before UpdateSlaveConfig writes the
                                // stored data with the new identification.
                                IList<IConnector> connectors = info.FindConnectors(81, ConnectorRole.Child);
                                foreach (IConnector connector in connectors)
                                {
                                    if (ConfigManager.CheckPNIO2Config(connector))
                                    {
                                        // activate new connector
                                        ((IDeviceManager3)APEnvironment.DeviceMgr).ChangeActiveChildConnector(projectHandle, _slaveConfig.guid, connector.ConnectorId);
                                    }
                                }

                                updateMgr.UpdateSlaveConfig(projectHandle, _slaveConfig, e.DeviceIdentification);
							}
							else if (_moduleConfig != null)
							{
                                // Module case: child connectors of type 82 are activated only when
                                // they are PNIO2 and already have a parent guid from
                                // GetParentDeviceGuid, the opposite test to the master case.
                                IDeviceManagerInfo moduleInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, _moduleConfig.guid);
                                IList<IConnector> connectors = moduleInfo.FindConnectors(82, ConnectorRole.Child);
                                foreach (IConnector connector in connectors)
                                {
                                    if (ConfigManager.CheckPNIO2Config(connector) && GetParentDeviceGuid(connector) != Guid.Empty)
                                    {
                                        // activate new connector of Module
                                        ((IDeviceManager3)APEnvironment.DeviceMgr).ChangeActiveChildConnector(projectHandle, _moduleConfig.guid, connector.ConnectorId);
                                    }
                                }

                                UpdateManager2 updateMgr = new UpdateManager2();
								updateMgr.UpdateModuleConfig(projectHandle, _moduleConfig, e.DeviceIdentification);
							}
						}
						finally {
							// All snapshots and flags are reset even when the restore throws, so
							// the next update cycle starts without stale data and snapshots can be
							// taken again.
							_config = null;
							_slaveConfig = null;
							_moduleConfig = null;
							preparingUpdate = false;
							inUpdate = false;
						}
					}
			}
		}

        // Get Parent Guid when GSDML is changed
        internal static Guid GetParentDeviceGuid(IConnector connector)
        {
            // Walks the adapters in order and returns the first module guid of the first slot
            // adapter whose first entry is not empty. A connector without such an adapter yields
            // Guid.Empty, which the update handlers read as a connector with no parent yet.
            foreach (IAdapter iadp in connector.Adapters)
            {
                if (iadp is ISlotAdapter &&
                    iadp.Modules.Length > 0 &&
                    iadp.Modules[0] != Guid.Empty)
                {
                    return iadp.Modules[0];
                }
            }
            return Guid.Empty;
        }

		private void OnDevicePlugging(object sender, DeviceCancelEventArgs e)
		{
		}

		/// <summary>
		/// Skipped for other projects and during a restore. New masters are added to the cache
		/// first. The cached PN device owning the plugged object is then marked for reload, which
		/// RefreshPNConfig consumes during the next ProcessChanges2, and the device cache is
		/// synchronised last.
		/// </summary>
		private void OnDevicePlugged(object sender, DeviceEventArgs e)
		{
			int projectHandle = e.ProjectHandle;
			Guid objectGuid = e.ObjectGuid;
            if ((PrimaryProjectHandle == projectHandle && !this.inUpdate))
            {
                this.ReloadPNConfigs(projectHandle, false);

                IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, e.ObjectGuid);
                if (objectStub != null)
                {
                    // If the direct parent is not a cached PN device, the lookup goes one level
                    // higher, but only when the parent is an explicit connector. For example, a
                    // module plugged under an explicit connector is attributed to the device that
                    // owns that connector.
                    PNIODevice parent = FindPNDevice(objectStub.ParentObjectGuid);
                    if (parent == null)
                    {// Change on Slot (External Network Adapters)
                        IMetaObjectStub subParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectStub.ParentObjectGuid);
                        // subParentStub is null when the plugged object has no parent object.
                        if (subParentStub != null && typeof(IExplicitConnector).IsAssignableFrom(subParentStub.ObjectType))
                        {
                            parent = FindPNDevice(subParentStub.ParentObjectGuid);
                        }
                    }
                    if (parent != null)
                    {
                        parent.reload = true;
                    }
                }

                this.ReloadPNDevices(projectHandle, false);
            }
		}

        /// <summary>
        /// After the primary project has loaded, both caches are rebuilt from scratch.
        /// ValidateConfig runs between the two reloads because it reads PNConfigs. Any exception is
        /// swallowed, so a failed rebuild leaves whatever the caches hold.
        /// </summary>
        void objectManager_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                try
                {
                    ReloadPNConfigs(e.ProjectHandle, true);
                    ValidateConfig(e.ProjectHandle);
                    ReloadPNDevices(e.ProjectHandle, true);
                }
                catch { }
            }
		}

		/// <summary>
		/// Detaches from the old project's structure and watchpoint monitor before attaching new
		/// ones, so no handler stays bound to a closed project. The caches are cleared when
		/// switching from one project to another, or when the tracked primary project closes. A
		/// first open, where oldProject is null, leaves them as they are.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (ps != null)
			{
				ps.Changed -= new EventHandler<PSChangedEventArgs>(ProjectChanged);
				ps = null;
			}
			if (watchpointMonitor != null)
			{
				watchpointMonitor.StartMonitoring -= new WatchpointMonitor.MonitoringEventHandler(StartMonitoring);
				watchpointMonitor.StopMonitoring -= new WatchpointMonitor.MonitoringEventHandler(StopMonitoring);
				watchpointMonitor.Stop();
				watchpointMonitor = null;
			}
			if (newProject != null)
			{
				watchpointMonitor = new WatchpointMonitor(newProject);
				watchpointMonitor.StartMonitoring += new WatchpointMonitor.MonitoringEventHandler(StartMonitoring);
				watchpointMonitor.StopMonitoring += new WatchpointMonitor.MonitoringEventHandler(StopMonitoring);
				watchpointMonitor.Start();

				projectHandle = newProject.Handle;
				ps = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
				ps.Changed += new EventHandler<PSChangedEventArgs>(ProjectChanged);

				if (oldProject != null)
				{
					PNConfigs.Clear();
					PNDeviceConfigs.Clear();
				}
			}
			else if (oldProject != null && oldProject.Handle == projectHandle)
			{
				PNConfigs.Clear();
				PNDeviceConfigs.Clear();
			}
		}

		/// <summary>
		/// Two passes over both caches. All diagnostic managers are first marked Online, then
		/// listeners get DeviceStatusChanged with true, and only then is monitoring started.
		/// Listeners therefore see the online state before any manager begins monitoring.
		/// </summary>
		private void StartMonitoring(object sender, EventArgs e)
		{
			foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
			{
				if (pair.Value.diagManager != null)
				{
					pair.Value.diagManager.Online = true;
				}
			}
			foreach (KeyValuePair<Guid, DeviceConfig> pair in PNDeviceConfigs)
			{
				if (pair.Value.diagManager != null)
				{
					pair.Value.diagManager.Online = true;
				}
			}

			FireStatusChange(this, new DeviceStatusEventArgs(true));

			foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
			{
				if (pair.Value.diagManager != null)
				{
					pair.Value.diagManager.StartMonitoring(sender, e);
				}
			}
			foreach (KeyValuePair<Guid, DeviceConfig> pair in PNDeviceConfigs)
			{
				if (pair.Value.diagManager != null)
				{
					pair.Value.diagManager.StartMonitoring(sender, e);
				}
			}
		}

		/// <summary>
		/// The reverse of StartMonitoring: every diagnostic manager stops monitoring first, and
		/// listeners are told afterwards with a false status.
		/// </summary>
		private void StopMonitoring(object sender, EventArgs e)
		{
			foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
			{
				if (pair.Value.diagManager != null)
				{
					pair.Value.diagManager.StopMonitoring(sender, e);
				}
			}
			foreach (KeyValuePair<Guid, DeviceConfig> pair in PNDeviceConfigs)
			{
				if (pair.Value.diagManager != null)
				{
					pair.Value.diagManager.StopMonitoring(sender, e);
				}
			}

			FireStatusChange(this, new DeviceStatusEventArgs(false));
		}

		public event EventHandler<DeviceStatusEventArgs> DeviceStatusChanged;

		/// <summary>
		/// The first argument is passed on as the event sender, so callers can name a diagnostic
		/// manager instead of this controller. An exception from any handler is swallowed, and
		/// since a multicast delegate stops at the first throw, later handlers are then skipped.
		/// </summary>
		internal void FireStatusChange(object diagManager, DeviceStatusEventArgs args)
		{
			try {
				if ((DeviceStatusChanged != null))
				{
					DeviceStatusChanged(diagManager, args);
				}
			}
			catch { }
		}

		/// <summary>
		/// Entry point for project structure changes. It returns at once while a compound action is
		/// open, so the edits made by ProcessChanges2 or OnCompile do not trigger another pass.
		/// </summary>
		private void ProjectChanged(object sender, PSChangedEventArgs e)
		{
            if (transActionStarted) return;
			if (!inUpdate && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				// Keeps every change except renames that affects a device object in any project,
				// or an explicit connector in the primary project.
				IPSChange[] changes = Array.FindAll(e.Changes, match =>
					match.Action != PSChangeAction.Rename &&
                    (typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType) ||
                    (typeof(IExplicitConnector).IsAssignableFrom(match.AffectedNode.ObjectType) && match.AffectedNode.ProjectHandle == projectHandle))
				);

				try {
					if (changes.Length > 0)
					{
						ProcessChanges2(projectHandle, changes);
					}
				}
				catch (Exception ex) {
					// Errors are reported through the message service instead of being thrown back
					// into the project structure event.
					APEnvironment.MessageService.Error("Error adjusting config: " + ex.Message, "Exception.AdjustConfig");
				}
			}
		}

		/// <summary>
		/// Runs only after every open project has finished loading. Besides adding new masters, it
		/// refreshes the master settings, PNIO2 flag, PDev data for both variants and MRP domains
		/// of every cached master, and then revalidates and synchronises the device cache.
		/// Exceptions are swallowed.
		/// </summary>
		private void OnTaskConfigChanged(object sender, CompileEventArgs e)
		{
			try {
				if (ProjectLoadFinished && APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

					List<Guid> changedDevices = ReloadPNConfigs(projectHandle, false);

                    foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
                    {
                        PNIOConfig pnConfig = pair.Value;

                        IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnConfig.guid);
                        IConnector masterConnector = ConfigManager.GetMasterConnector(deviceInfo);

                        pnConfig.masterConfig = MasterData.LoadMasterConfig(masterConnector);
                        pnConfig.isPNIO2 = ConfigManager.CheckIsPNIO2Master(deviceInfo);
                        pnConfig.pdevs = PDevConfig.LoadMasterPDev(masterConnector, false);
                        pnConfig.pdevsR = PDevConfig.LoadMasterPDev(masterConnector, true);

                        pnConfig.domainConfigs = MRPConfigController.LoadDomains(masterConnector);
                    }

					ValidateConfig(projectHandle);
                    ReloadPNDevices(projectHandle, false);
				}
			}
			catch {}
		}

		/// <summary>
		/// True only if every open project reports its load as finished; with no open projects the
		/// loop is empty and the result is true.
		/// </summary>
		public static bool ProjectLoadFinished
		{
			get
			{
				IProject[] projects = APEnvironment.Engine.Projects.Projects;
				foreach (IProject project in projects)
				{
					int result;
					if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out result))
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Replaces the PROFINET validation messages. Earlier messages flagged as validation output
		/// are removed even when validation is disabled. When it is enabled, the checks of
		/// ConfigManager and the IO-Link controller are re-added for every master not excluded from
		/// the build.
		/// </summary>
		private void ValidateConfig(int projectHandle)
		{
			APEnvironment.MessageStorage.RemoveMessages(ProfinetMessageCategory.Instance, delegate(IMessage m)
			{
				return this.CheckValidationMessage(m);
			});

			if (ProfinetCustomization.IsValidationEnabled)
			{
				foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
				{
					PNIOConfig pnConfig = pair.Value;

					if (!pnConfig.exclude)
					{
						List<CompileError> errors = configManager.CheckPNConfig(projectHandle, pnConfig);
						foreach (CompileError error in errors)
						{
                            // The flag is what CheckValidationMessage matches on, so these
                            // messages are the ones removed at the start of the next
                            // ValidateConfig.
                            error.Validation = true;
							APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, error);
						}

						List<CompileError> ioLinkErrors = IOLinkConfigController.CheckPNConfig(projectHandle, pnConfig);
						foreach (CompileError error in ioLinkErrors)
						{
                            error.Validation = true;
							APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only CompileError instances carrying the validation flag match; any other message type
		/// stays in the storage.
		/// </summary>
		private bool CheckValidationMessage(IMessage m)
		{
			if (m is CompileError)
			{
				CompileError e = m as CompileError;
				return e.Validation;
			}
			return false;
		}

		/// <summary>
		/// Checks the given PN devices and returns the errors. It first collects ValidationResult
		/// entries per device, then converts them to CompileError. The device message category is
		/// cleared completely before the new errors go in, so after a call only the devices passed
		/// in have messages there.
		/// </summary>
		private List<CompileError> ValidateDeviceConfig(int projectHandle, ICollection<Guid> pnSlaveDevices)
		{
			List<ValidationResult> results = new List<ValidationResult>();

			foreach (Guid slaveGuid in pnSlaveDevices)
			{
				IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveGuid);

				DeviceData deviceData = new DeviceData();

				IConnector deviceConnector = deviceData.GetDeviceConnector(deviceInfo);
				if (deviceConnector != null)
				{
					DeviceConfig deviceConfig = DeviceData.LoadDeviceConfig(deviceConnector);
					if (deviceConfig != null)
					{
						deviceConfig.module = deviceData.LoadModule(deviceInfo, deviceConnector);
                        // An empty station name is not checked; only a non-empty name that fails
                        // StationNameValidator produces an error.
                        if (!string.IsNullOrEmpty(deviceConfig.StationName) && !StationNameValidator.CheckStationName(deviceConfig.StationName))
                        {
                            string message = Strings.ErrorStationName;
                            ValidationResult result = new ValidationResult(deviceInfo.ObjectGuid, message, ValidationPos.StationName);
                            results.Add(result);
                        }
                        // A device bound to an ethernet adapter must also name an interface; a
                        // null, empty or whitespace-only name reports an error on the adapter
                        // object.
                        if (deviceConfig.ethernetAdpaterGUID != Guid.Empty)
                        {
                            if (deviceConfig.interfaceName == null || String.IsNullOrEmpty(deviceConfig.interfaceName.Trim()))
                            {
                                ValidationResult result = new ValidationResult(deviceConfig.ethernetAdpaterGUID, Strings.ErrorNoEthernetInterface, ValidationPos.IP);
                                results.Add(result);
                            }
                        }
                        if (deviceConfig.ethernetAdapterChangeIP)
                        {
                            ValidationResult result = new ValidationResult(deviceConfig.ethernetAdpaterGUID, Strings.ErrorEthernetAdpaterChangeIP, ValidationPos.IP, Severity.Warning);
                            results.Add(result);
                        }
						// The device's own module is inserted at the front so that its IO data
						// counts towards the totals together with the other modules.
						List<DeviceModule> modules = deviceData.LoadModules(deviceInfo);
						if (deviceConfig.module != null)
						{
							modules.Insert(0, deviceConfig.module);
						}

						ConfigManager.IODataLen dataLen = deviceData.GetIODataLen(modules);
						// Input and output lengths are checked separately against 1440. For
						// example, an inputLen of 1500 produces one error whose message carries
						// 1500, the inIOxS count and 1440, while an outputLen of 1440 passes.
						if (dataLen.inputLen > 1440)
						{
							string message = String.Format(ValidationRes.ErrorMaxInputLength, dataLen.inputLen, dataLen.inIOxS, 1440);
							ValidationResult result = new ValidationResult(deviceInfo.ObjectGuid, message, ValidationPos.None);
							results.Add(result);
						}
						if (dataLen.outputLen > 1440)
						{
							string message = String.Format(ValidationRes.ErrorMaxOutputLength, dataLen.outputLen, dataLen.outIOxS, 1440);
							ValidationResult result = new ValidationResult(deviceInfo.ObjectGuid, message, ValidationPos.None);
							results.Add(result);
						}
					}

					// Task configuration checks add their findings to the same result list, so
					// they go through the same conversion and storage.
					TaskConfigValidatorDevice taskValidator = new TaskConfigValidatorDevice();
					taskValidator.Validate(deviceConfig, results);
				}
			}

			List<CompileError> errors = new List<CompileError>();

			foreach (ValidationResult result in results)
			{
				// The object guid serves as both the first and the fourth argument, and the
				// validation position enum is passed as a number.
				CompileError error = new CompileError(result.objectGuid, result.message, result.severity, result.objectGuid, (long)result.position);
				errors.Add(error);
			}

			APEnvironment.MessageStorage.ClearMessages(ProfinetDeviceMessageCategory.Instance);

			foreach (CompileError error in errors)
			{
				APEnvironment.MessageStorage.AddMessage(ProfinetDeviceMessageCategory.Instance, error);
			}

			return errors;
		}

        /// <summary>
        /// Raised by ReloadPNConfigs when new masters were added and by RefreshPNConfig when any
        /// cached level changed.
        /// </summary>
        internal event EventHandler<EventArgs> PNConfigReloaded;

		/// <summary>
		/// Core of change handling. It marks cached devices hit by the changes, refreshes them,
		/// and, when adapting is enabled, rewrites device objects whose IO info, IOxS, function
		/// block info, logical mapping or slot numbers no longer fit. All writes go into one "PN
		/// Update" compound action, and the configuration is revalidated afterwards.
		/// </summary>
		private void ProcessChanges2(int projectHandle, IPSChange[] changes)
		{
			// New masters are cached first, so an Add change for a master that has only just
			// appeared can be matched in the loop below.
			List<Guid> reloadedDevices = ReloadPNConfigs(projectHandle, false);

			List<IPSChange> configChanges = new List<IPSChange>();
			List<Guid> deviceConfigChanges = new List<Guid>();

			foreach (IPSChange change in changes)
			{
				if (CheckChange(change))
				{
					configChanges.Add(change);
					if (change.Action == PSChangeAction.Add)
					{
						// A master added by this change and loaded just now gets needInit, so
						// InitMaster later adjusts its station name and IP defaults.
						if (reloadedDevices.Contains(change.AffectedNode.ObjectGuid))
						{
							PNIOConfig pnConfig = null;
							if (PNConfigs.TryGetValue(change.AffectedNode.ObjectGuid, out pnConfig))
							{
								pnConfig.needInit = true;
							}
						}
					}
				}
				else
				{
                    // A change that hit no cached PN device may be an ethernet adapter. Every
                    // master using it as its adapter is marked modified so RefreshPNConfig reloads
                    // its master data.
                    foreach (var pair in PNConfigs)
                    {
                        PNIOConfig pnConfig = pair.Value;
                        if (pnConfig.masterConfig.ethernetAdpaterGUID == change.AffectedNode.ObjectGuid)
                        {
                            pnConfig.modified = true;
                        }
                    }

					ReloadPNDevices(projectHandle, false);

                    // mark devices to change connector
                    if (pnSlaveDeviceGuids.DeviceGuids.Count > 0)
                    {
                        // The changed node, its parent and its grandparent are each queued at most
                        // once for AdjustConfig when they are PN devices, so moving a module
                        // within a device also queues the device.
                        Guid slaveGuid = change.AffectedNode.ObjectGuid;
                        if (pnSlaveDeviceGuids.DeviceGuids.Contains(slaveGuid) &&
                            !deviceConfigChanges.Contains(slaveGuid))
                        {
                            deviceConfigChanges.Add(slaveGuid);
                        }
                        // ..or To check if you moved to another place
                        IPSNode slaveParent = change.AffectedNode.ParentNode;
                        if (slaveParent != null)
                        {
                            if (pnSlaveDeviceGuids.DeviceGuids.Contains(slaveParent.ObjectGuid) && !deviceConfigChanges.Contains(slaveParent.ObjectGuid))
                            {
                                deviceConfigChanges.Add(slaveParent.ObjectGuid);
                            }
                            IPSNode slaveSlot = slaveParent.ParentNode;
                            if (slaveSlot != null && pnSlaveDeviceGuids.DeviceGuids.Contains(slaveSlot.ObjectGuid) && !deviceConfigChanges.Contains(slaveSlot.ObjectGuid))
                            {
                                deviceConfigChanges.Add(slaveSlot.ObjectGuid);
                            }
                        }
                    }
				}
			}

			bool anyChanges = false;
			// Iterates over a copy of the keys because RefreshPNConfig writes a replacement object
			// back into PNConfigs.
			List<Guid> modifiedDevices = new List<Guid>(PNConfigs.Keys);
			foreach (Guid modifiedGuid in modifiedDevices)
			{
				PNIOConfig pnConfig = PNConfigs[modifiedGuid];
				if (RefreshPNConfig(projectHandle, pnConfig))
				{
					anyChanges = true;
				}
			}

			if (anyChanges || deviceConfigChanges.Count > 0)
			{
				if (ProfinetCustomization.IsAdaptConfigEnabled)
				{
					IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
					try {
						if (anyChanges)
						{
							foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
							{
								PNIOConfig pnConfig = pair.Value;
								// InitMaster runs only for masters that were reloaded in this pass
								// and still have needInit set; the flag is cleared first so it
								// runs once.
								if (pnConfig.checkReload && pnConfig.needInit)
								{
									pnConfig.needInit = false;
									InitMaster(projectHandle, pnConfig, undo);
								}

								bool createSwappingInfo = pnConfig.masterConfig.createSwappingInfo;
								IOxSSettings masterIoxs = pnConfig.masterConfig.ioxs;

								foreach (SlaveConfig slavePair in pnConfig.slaveDevices)
								{
									// The master's flags cascade to each slave. The slave's own
									// flags are reset here so the next pass only reacts to new
									// marks.
									bool checkReload = pnConfig.checkReload || slavePair.checkReload;
									bool checkModified = pnConfig.checkModified || slavePair.checkModified;
									slavePair.checkReload = false;
									slavePair.checkModified = false;

                                    SlaveIdentification slaveIdentification = null;
                                    bool updateIdentification = false;
                                    // A slave that is not initialized yet gets a default
                                    // identification derived from the master and the other slaves;
                                    // it is written below only when one could be created.
                                    if (!slavePair.isInitialized)
                                    {// find predecessor and create existing default
                                        slaveIdentification = ConfigManager.CreateInitialSlaveIdentification(pnConfig.masterConfig, pnConfig.slaveDevices, slavePair);
                                        updateIdentification = slaveIdentification != null;
                                    }

                                    bool updateIOInfo = false;
									bool updateIOxS = false;
									bool ioLogMappingChanged = false;
									bool updateFBInfo = false;

									// IO info, IOxS, function block and logical mapping checks run
									// only for PNIO2 slaves that were reloaded or modified.
									if (slavePair.isPNIO2 && (checkReload || checkModified))
									{
										IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slavePair.guid);
										IConnector connector = ConfigManager.GetSlaveChildConnector(deviceInfo);
										if (!ConfigManager.CheckIOInfo(connector, createSwappingInfo))
										{
											updateIOInfo = true;
										}
										if (!ConfigManager.CheckIOxS(slavePair.internalSubmodules, masterIoxs))
										{
											updateIOxS = true;
										}
										updateFBInfo = !ConfigManager.CheckFB(connector as IConnector2, pnConfig.masterConfig.requiredLib, pnConfig.masterConfig.slaveFB, slavePair.deviceName);

                                        ioLogMappingChanged = !CheckLogicalMapping(slavePair, slavePair.internalSubmodules, connector);
									}

									if (ioLogMappingChanged || updateIdentification || updateIOInfo || updateIOxS || updateFBInfo)
									{
                                        // The compound action is opened lazily, by whichever write
                                        // comes first, so a pass that changes nothing opens no
                                        // action.
                                        if (!transActionStarted)
                                        {
                                            transActionStarted = true;
                                            undo.BeginCompoundAction("PN Update");
                                        }

										IMetaObject slaveObject = null;
										bool success = false;
										try {
											// The object is fetched for modification and always
											// handed back in finally. success stays false when no
											// connector is found or any step throws, and that
											// exception is swallowed.
											slaveObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, slavePair.guid);
											IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(slaveObject.Object);
											IConnector connector = ConfigManager.GetSlaveChildConnector(deviceInfo);
											if (connector != null)
											{
                                                if (updateIdentification)
                                                {
                                                    // During a PLCopen XML import the identification and
                                                    // communication settings are not written, but the
                                                    // object is still marked initialized.
                                                    if (!APEnvironment.DeviceMgr.IsPLCOpenXMLImport)
                                                    {
                                                        SlaveData.UpdateSlaveIdentification(connector, slaveIdentification);
                                                        // Fix wrong connection times:
                                                        if (slavePair.slaveParams.WatchdogInterval < 3 ||
                                                            CommunicationModel.NeedAdjustComSettings(pnConfig.masterConfig, slavePair.slaveParams.SendClock, slavePair.slaveParams.ReductionRatio))
                                                        {
                                                            // Recomputes the communication settings from the
                                                            // device access point. The model is initialised, its
                                                            // defaults are adjusted to the master, and RT class,
                                                            // send clock, reduction ratio and data-hold factor
                                                            // are copied into the slave parameters and saved.
                                                            // Any failure is ignored.
                                                            try
                                                            {
                                                                DeviceAccessPointItemT dap = GsdmlUtil.GetDAP(connector);
                                                                CommunicationModel comModel = new CommunicationModel();
                                                                comModel.Init(dap);
                                                                comModel.UpdateDefaults();
                                                                comModel.AdjustDefaultComSettings(pnConfig.masterConfig);
                                                                slavePair.slaveParams.RTClass = (ushort)comModel.RTClass;
                                                                slavePair.slaveParams.SendClock = comModel.SendClock;
                                                                slavePair.slaveParams.ReductionRatio = comModel.Reduction;
                                                                slavePair.slaveParams.WatchdogInterval = comModel.DataholdFactor;
                                                                SlaveData.SaveSlaveParameters(connector, slavePair.slaveParams);
                                                            }
                                                            catch (Exception) { }
                                                        }
                                                    }
                                                    DeviceInitStatus.MarkInitialized(slaveObject);
                                                }
												if (updateIOInfo)
												{
													ConfigManager.UpdateIOInfo(connector, createSwappingInfo);
												}
												if (updateIOxS)
												{
													configManager.UpdateIOxS(connector, slavePair.internalSubmodules, masterIoxs);
												}
                                                if (ioLogMappingChanged)
                                                {
                                                    AdjustLogicalMapping(slavePair, slaveObject, connector);
                                                }

												if (updateFBInfo)
												{
													ConfigManager.UpdateFB(connector as IConnector2, pnConfig.masterConfig.requiredLib, pnConfig.masterConfig.slaveFB, slavePair.deviceName);
												}

												success = true;
											}
										}
										catch {}
										finally {
											if (slaveObject != null)
											{
												APEnvironment.ObjectMgr.SetObject(slaveObject, success);
											}
										}
									}

									// Submodules plugged directly under the slave inherit the
									// slave's combined flags and have their own flags reset in the
									// same way.
									foreach (SubmoduleConfig subslotPair in slavePair.submoduleDevices)
									{
										bool checkChangedGSD = checkReload || subslotPair.checkReload;
										bool modified = checkModified || subslotPair.checkModified;
										subslotPair.checkReload = false;
										subslotPair.checkModified = false;

										int newSubslotNr = CheckSubslot(subslotPair, slavePair.subslots);

										// A subslot is renumbered only after a reload, when the
										// number derived from the subslot table differs from the
										// stored one.
										bool updateSubslot = checkChangedGSD && newSubslotNr != subslotPair.submodule.subslotNumber;

										bool updateSubmoduleSwappingInfo = false;
                                        bool updateSubmoduleIOxS = false;
                                        bool updateSubmoduleLogMapInfo = false;

										if (subslotPair.isPNIO2 && (checkChangedGSD || modified))
										{
											IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, subslotPair.guid);
											IConnector connector = ConfigManager.GetSubmoduleChildConnector(deviceInfo);
											if (!ConfigManager.CheckIOInfo(connector, createSwappingInfo))
											{
												updateSubmoduleSwappingInfo = true;
											}
                                            if (!ConfigManager.CheckIOxS(subslotPair.submodule, masterIoxs))
                                            {
                                                updateSubmoduleIOxS = true;
                                            }
                                            List<Submodule> submodules = new List<Submodule>();
                                            submodules.Add(subslotPair.submodule);
                                            updateSubmoduleLogMapInfo = !CheckLogicalMapping(subslotPair, submodules, connector);
										}

										if (updateSubslot || updateSubmoduleSwappingInfo || updateSubmoduleIOxS || updateSubmoduleLogMapInfo)
										{
                                            if (!transActionStarted)
                                            {
                                                transActionStarted = true;
                                                undo.BeginCompoundAction("PN Update");
                                            }
											try {
                                                // When no renumbering is needed, the current number
                                                // is passed, so UpdateSubmoduleConfig sees no change
                                                // there.
                                                UpdateSubmoduleConfig(subslotPair, updateSubslot ? newSubslotNr : subslotPair.submodule.subslotNumber, updateSubmoduleSwappingInfo, updateSubmoduleIOxS, masterIoxs, updateSubmoduleLogMapInfo, createSwappingInfo);
											}
											catch {}
										}
									}

									foreach (ModuleConfig slotPair in slavePair.moduleDevices)
									{
										bool checkChangedGSD = checkReload || slotPair.checkReload;
										bool modified = checkModified || slotPair.checkModified;
										slotPair.checkReload = false;
										slotPair.checkModified = false;

										// A slot is renumbered only after a reload, when the
										// number from CheckSlot differs from the module's stored
										// slot number.
										int newSlotNr = CheckSlot(slotPair, slavePair);

										bool updateSlotNumber = checkChangedGSD && newSlotNr != slotPair.module.slotNumber;

										bool updateModuleSwappingInfo = false;
                                        bool updateModuleIOxS = false;
                                        bool updateModuleLogMapInfo = false;

										if (slotPair.isPNIO2 && (checkChangedGSD || modified))
										{
											IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slotPair.guid);
											IConnector connector = ConfigManager.GetModuleChildConnector(deviceInfo);
											if (!ConfigManager.CheckIOInfo(connector, createSwappingInfo))
											{
												updateModuleSwappingInfo = true;
											}
                                            if (!ConfigManager.CheckIOxS(slotPair.internalSubmodules, masterIoxs))
                                            {
                                                updateModuleIOxS = true;
                                            }
                                            updateModuleLogMapInfo = !CheckLogicalMapping(slotPair, slotPair.internalSubmodules, connector);
										}

										if (updateSlotNumber || updateModuleSwappingInfo || updateModuleIOxS || updateModuleLogMapInfo)
										{
                                            if (!transActionStarted)
                                            {
                                                transActionStarted = true;
                                                undo.BeginCompoundAction("PN Update");
                                            }

											IMetaObject moduleObject = null;
											bool success = false;
											try 
											{
												moduleObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, slotPair.guid);
												IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(moduleObject.Object);
												IConnector connector = ConfigManager.GetModuleChildConnector(deviceInfo);
												if (connector != null)
												{
													if (updateSlotNumber)
													{
														ModuleData.UpdateSlotNumber(connector, newSlotNr);
													}
													if (updateModuleSwappingInfo)
													{
														ConfigManager.UpdateIOInfo(connector, createSwappingInfo);
													}
                                                    if (updateModuleIOxS)
                                                    {
                                                        ConfigManager.UpdateIOxS(connector, slotPair.internalSubmodules, masterIoxs);
                                                    }
                                                    if (updateModuleLogMapInfo)
                                                    {
                                                        AdjustLogicalMapping(slotPair, moduleObject, connector);
                                                    }

													success = true;
												}
											}
											catch {}
											finally {
												if (moduleObject != null)
												{
													APEnvironment.ObjectMgr.SetObject(moduleObject, success);
												}
											}
										}

										// Submodules under a module inherit that module's combined
										// flags, which already include the slave's and the
										// master's, and they are checked against the module's
										// subslot table.
										foreach (SubmoduleConfig subslotPair in slotPair.submoduleDevices)
										{
											bool checkChangedSubGSD = checkChangedGSD || subslotPair.checkReload;
											bool subModified = modified || subslotPair.checkModified;
											subslotPair.checkReload = false;
											subslotPair.checkModified = false;

											int newSubslotNr = CheckSubslot(subslotPair, slotPair.subslots);

											bool updateSubslot = checkChangedSubGSD && newSubslotNr != subslotPair.submodule.subslotNumber;

											bool updateSubmoduleSwappingInfo = false;
                                            bool updateSubmoduleIOxS = false;
                                            bool updateSubmoduleLogMapInfo = false;

											if (subslotPair.isPNIO2 && (checkChangedSubGSD || subModified))
											{
												IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, subslotPair.guid);
												IConnector connector = ConfigManager.GetSubmoduleChildConnector(deviceInfo);
												if (!ConfigManager.CheckIOInfo(connector, createSwappingInfo))
												{
													updateSubmoduleSwappingInfo = true;
												}
                                                if (!ConfigManager.CheckIOxS(subslotPair.submodule, masterIoxs))
                                                {
                                                    updateSubmoduleIOxS = true;
                                                }
                                                List<Submodule> submodules = new List<Submodule>();
                                                submodules.Add(subslotPair.submodule);
                                                updateSubmoduleLogMapInfo = !CheckLogicalMapping(subslotPair, submodules, connector);
											}

											if (updateSubslot || updateSubmoduleSwappingInfo || updateSubmoduleIOxS || updateSubmoduleLogMapInfo)
											{
                                                if (!transActionStarted)
                                                {
                                                    transActionStarted = true;
                                                    undo.BeginCompoundAction("PN Update");
                                                }
												try {
                                                    UpdateSubmoduleConfig(subslotPair, updateSubslot ? newSubslotNr : subslotPair.submodule.subslotNumber, updateSubmoduleSwappingInfo, updateSubmoduleIOxS, masterIoxs, updateSubmoduleLogMapInfo, createSwappingInfo);
												}
												catch {}
											}
										}
									}
								}
							}
						}

						// Queued PN devices adjust themselves through DeviceData. A true result
						// sets transActionStarted so that the finally block below closes the
						// compound action.
						foreach (Guid slaveGuid in deviceConfigChanges)
						{
							IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveGuid);
							DeviceData test = new DeviceData();
							if (test.AdjustConfig(slaveInfo, undo))
							{
								transActionStarted = true;
							}
						}
					}
					finally {
						// Closes the compound action exactly once, even when a write threw, and
						// resets the flag so ProjectChanged reacts again.
						if (transActionStarted)
						{
							transActionStarted = false;
							undo.EndCompoundAction();
						}
					}

					// Validation runs after the action is closed. Failures are swallowed so they
					// cannot undo the adjustments already made.
					try {
						ValidateConfig(projectHandle);
					}
					catch {}

					try {
						ValidateDeviceConfig(projectHandle, deviceConfigChanges);
					}
					catch {}
				}
			}
		}

		/// <summary>
		/// Maps a module's position to a slot number. An explicit connector occupies the first
		/// position and is subtracted, and the slave's slot table is used where it reaches. With
		/// slots {1, 2, 5}: deviceIndex 2 with an explicit connector gives index 1, so slot 2;
		/// deviceIndex 4 without one lies beyond the table and gives 5.
		/// </summary>
		internal static ushort CheckSlot(ModuleConfig moduleConfig, SlaveConfig slaveConfig)
		{
			int slotIndex = moduleConfig.deviceIndex;
			
            ushort slotNr = 0;
			if (slaveConfig.hasExplicitCon)
			{
				slotIndex -= 1;
			}
			if (slotIndex < slaveConfig.slots.Length)
			{
				slotNr = slaveConfig.slots[slotIndex];
			}
			else
			{
				slotNr = (ushort)(slotIndex + 1);
			}
			return slotNr;
		}

		/// <summary>
		/// Same mapping for subslots without the connector offset. With subslots {1, 2},
		/// deviceIndex 1 gives 2, and deviceIndex 3 lies beyond the table and gives 4.
		/// </summary>
		private ushort CheckSubslot(SubmoduleConfig submoduleConfig, ushort[] subslots)
		{
			ushort subslotNr = 0;
			if (submoduleConfig.deviceIndex < subslots.Length)
			{
				subslotNr = subslots[submoduleConfig.deviceIndex];
			}
			else
			{
				subslotNr = (ushort)(submoduleConfig.deviceIndex + 1);
			}
			return subslotNr;
		}

		/// <summary>
		/// Writes a single submodule. The subslot is rewritten only when the passed number differs
		/// from the stored one. The object is fetched with the projectHandle field, the handle of
		/// the last primary project, and exceptions pass through to the caller after the object has
		/// been handed back.
		/// </summary>
		private void UpdateSubmoduleConfig(SubmoduleConfig submoduleConfig, int subslotNr, bool updateSwappingInfo, bool updateIOxS, IOxSSettings ioxs, bool updateLogialMappingInfo, bool createSwappingInfo)
		{
			bool updateSubslot = subslotNr != submoduleConfig.submodule.subslotNumber;

            if (updateSubslot || updateSwappingInfo || updateIOxS || updateLogialMappingInfo)
			{
				IMetaObject moduleObject = null;
				bool success = false;
				try {
					moduleObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, submoduleConfig.guid);
					IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(moduleObject.Object);
					IConnector connector = ConfigManager.GetSubmoduleChildConnector(deviceInfo);
					if (connector != null)
					{
						if (updateSubslot)
						{
							SubModuleData2.UpdateSubslotNumber(connector, subslotNr);
						}
						if (updateSwappingInfo)
						{
							ConfigManager.UpdateIOInfo(connector, createSwappingInfo);
						}
                        if (updateIOxS)
                        {
                            // UpdateIOxS works on a list, so the single submodule is wrapped in
                            // one.
                            List<Submodule> submodules = new List<Submodule>();
                            submodules.Add(submoduleConfig.submodule);
                            ConfigManager.UpdateIOxS(connector, submodules, ioxs);
                        }
                        if (updateLogialMappingInfo)
                        {
                            AdjustLogicalMapping(submoduleConfig, moduleObject, connector);
                        }
                        success = true;
					}
				}
				finally {
					if (moduleObject != null)
					{
						APEnvironment.ObjectMgr.SetObject(moduleObject, success);
					}
				}
			}
		}

        /// <summary>
        /// Adjusts a newly added master. It builds a station name against all masters on the same
        /// PLC, including this one, and their slaves. The name is applied only when both names are
        /// non-empty and differ ignoring case, and the controller IP defaults are adjusted as well.
        /// The configuration is saved only if either step changed it.
        /// </summary>
        private void InitMaster(int projectHandle, PNIOConfig pnConfig, IUndoManager undo)
        {
            Guid configGuid = ConfigManager.GetPLCGuid(projectHandle, pnConfig.guid);
            List<IPNIODevice> pnDevices = new List<IPNIODevice>();

            List<Guid> existingDevices = new List<Guid>(PNConfigs.Keys);
            foreach (Guid existingGuid in existingDevices)
            {
                PNIOConfig existingMasterConfig = PNConfigs[existingGuid];
                if (ConfigManager.GetPLCGuid(projectHandle, existingMasterConfig.guid) == configGuid)
                {
                    pnDevices.Add(existingMasterConfig);
                    pnDevices.AddRange(existingMasterConfig.slaveDevices);
                }
            }

            IMasterConfig masterConfig = pnConfig.masterConfig;

            {
                bool updateMaster = false;
                {
                    string stationName = this.configManager.CreateStationName(pnConfig.guid, pnDevices);
                    if (!string.IsNullOrEmpty(stationName) && !string.IsNullOrEmpty(pnConfig.masterConfig.StationName) && !pnConfig.masterConfig.StationName.Equals(stationName, StringComparison.OrdinalIgnoreCase))
                    {
                        updateMaster = true;
                        masterConfig.StationName = stationName;
                    }
                    updateMaster |= ConfigManager.AdjustControllerDefaultIPSettings(masterConfig, true);

                    // Opens the compound action on demand, so a master needing no change leaves
                    // the undo history untouched.
                    if (updateMaster)
                    {
                        if (!transActionStarted)
                        {
                            transActionStarted = true;
                            undo.BeginCompoundAction("PN Update");
                        }
                        this.configManager.UpdateMasterConfig(projectHandle, pnConfig.guid, masterConfig);
                    }
                }
            }
        }

		/// <summary>
		/// Brings one cached master tree up to date. Each level has two paths: reload replaces the
		/// object with a freshly loaded one and sets checkReload; modified re-reads data in place,
		/// clears the flag and sets checkModified. ProcessChanges2 uses those check flags to decide
		/// what to verify. Returns whether anything at any level changed.
		/// </summary>
		private bool RefreshPNConfig(int projectHandle, PNIOConfig pnConfig)
		{
			bool anyChanges = false;
			bool updateIndex = false;

			Guid masterGuid = pnConfig.guid;

			if (pnConfig.reload)
			{
				anyChanges = true;
				updateIndex = true;

				IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, masterGuid);
				DiagManager diagManager = pnConfig.diagManager;

				PNIOConfig reloadedMasterConfig = configManager.LoadUpdateConfig(masterInfo);
				// The diagnostic manager and needInit are carried over so that monitoring and a
				// pending InitMaster survive the replacement.
				reloadedMasterConfig.diagManager = diagManager;
                reloadedMasterConfig.needInit = pnConfig.needInit;
                pnConfig = reloadedMasterConfig;
					
				// After this, the local pnConfig is the new object, so the slave loop below walks
				// the freshly loaded slaves and their default flags.
				PNConfigs[masterGuid] = pnConfig;

				pnConfig.checkReload = true;
			}
			else if (pnConfig.modified)
			{
				anyChanges = true;
				updateIndex = true;

				pnConfig.modified = false;
				
				IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnConfig.guid);
				IConnector masterConnector = ConfigManager.GetMasterConnector(masterInfo);

				pnConfig.masterConfig = MasterData.LoadMasterConfig(masterConnector);
				pnConfig.isPNIO2 = ConfigManager.CheckIsPNIO2Master(masterInfo);
				pnConfig.exclude = APEnvironment.LanguageModelMgr.IsExcludedFromBuild(pnConfig.projectHandle, pnConfig.guid);
				pnConfig.pdevs = PDevConfig.LoadMasterPDev(masterConnector, false);
				pnConfig.pdevsR = PDevConfig.LoadMasterPDev(masterConnector, true);

				pnConfig.domainConfigs = MRPConfigController.LoadDomains(masterConnector);

				pnConfig.checkModified = true;
			}

			for (int i = 0; i < pnConfig.slaveDevices.Count; i++)
			{
				SlaveConfig slaveConfig = pnConfig.slaveDevices[i];

				if (slaveConfig.reload)
				{
					anyChanges = true;
					updateIndex = true;

					IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnConfig.guid);

					IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);

					// A reloaded slave also needs its position under the master and its modules,
					// which LoadSlaveConfig does not fill.
					SlaveConfig reloadedSlaveConfig = ConfigManager.LoadSlaveConfig(slaveInfo);
					reloadedSlaveConfig.deviceIndex = ConfigManager.GetDeviceIndex(masterInfo, slaveInfo.ObjectGuid);
					reloadedSlaveConfig.moduleDevices = ConfigManager.LoadModules(slaveInfo);

					pnConfig.slaveDevices[i] = reloadedSlaveConfig;
					slaveConfig = reloadedSlaveConfig;

					slaveConfig.checkReload = true;
				}
				else if (slaveConfig.modified)
				{
					anyChanges = true;

					slaveConfig.modified = false;

					updateIndex = true;

					IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);
					IConnector slaveConnector = ConfigManager.GetSlaveChildConnector(slaveInfo);
					configManager.ReloadSlaveData(slaveInfo, slaveConnector, slaveConfig);
					
					slaveConfig.checkModified = true;
				}

				for (int j = 0; j < slaveConfig.submoduleDevices.Count; j++)
				{
					SubmoduleConfig submoduleConfig = slaveConfig.submoduleDevices[j];
					// Submodules plugged directly under the slave are refreshed by re-reading the
					// whole slave's data rather than loading the single submodule.
					if (submoduleConfig.reload)
					{
						anyChanges = true;
						updateIndex = true;

						IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);

						IConnector deviceConnector = ConfigManager.GetSlaveChildConnector(slaveInfo);
						configManager.ReloadSlaveData(slaveInfo, deviceConnector, slaveConfig);

						submoduleConfig.checkReload = true;
					}
					else if (submoduleConfig.modified)
					{
						anyChanges = true;
						updateIndex = true;

						submoduleConfig.modified = false;

						IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);
						IConnector deviceConnector = ConfigManager.GetSlaveChildConnector(slaveInfo);
						configManager.ReloadSlaveData(slaveInfo, deviceConnector, slaveConfig);

						submoduleConfig.checkModified = true;
					}
				}

				for (int j = 0; j < slaveConfig.moduleDevices.Count; j++)
				{
					ModuleConfig moduleConfig = slaveConfig.moduleDevices[j];
					if (moduleConfig.reload)
					{
						anyChanges = true;
						updateIndex = true;

						IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);

						IDeviceManagerInfo moduleInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, moduleConfig.guid);

						ModuleConfig reloadedModule = ConfigManager.LoadModule(moduleInfo);
						reloadedModule.deviceIndex = ConfigManager.GetDeviceIndex(slaveInfo, moduleInfo.ObjectGuid);

						slaveConfig.moduleDevices[j] = reloadedModule;
						moduleConfig = reloadedModule;

						moduleConfig.checkReload = true;
					}
					else if (moduleConfig.modified)
					{
						// A change to a module's own data re-reads it in place, together with its
						// logical device info, and leaves updateIndex as it is.
						anyChanges = true;

						moduleConfig.modified = false;

						IDeviceManagerInfo moduleInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, moduleConfig.guid);
						IConnector moduleConnector = ConfigManager.GetModuleChildConnector(moduleInfo);
						configManager.ReloadModuleData(moduleConnector, moduleConfig);
						configManager.ReloadLogicalDeviceInfo(moduleInfo, moduleConnector.ConnectorId, moduleConfig);

						moduleConfig.checkModified = true;
					}

					for (int k = 0; k < moduleConfig.submoduleDevices.Count; k++)
					{
						SubmoduleConfig submoduleConfig = moduleConfig.submoduleDevices[k];
						if (submoduleConfig.reload)
						{
							anyChanges = true;
							updateIndex = true;

							IDeviceManagerInfo moduleInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, moduleConfig.guid);
							IDeviceManagerInfo submoduleInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, submoduleConfig.guid);

							SubmoduleConfig reloadedSubmodule = ConfigManager.LoadSubmodule(submoduleInfo);
							reloadedSubmodule.deviceIndex = ConfigManager.GetDeviceIndex(moduleInfo, submoduleInfo.ObjectGuid);
						
							moduleConfig.submoduleDevices[k] = reloadedSubmodule;
							submoduleConfig = reloadedSubmodule;

							submoduleConfig.checkReload = true;
						}
						else if (submoduleConfig.modified)
						{
							anyChanges = true;

							submoduleConfig.modified = false;

							IDeviceManagerInfo submoduleInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, submoduleConfig.guid);
							IConnector submoduleConnector = ConfigManager.GetSubmoduleChildConnector(submoduleInfo);
							configManager.ReloadSubmoduleData(submoduleConnector, submoduleConfig);
							configManager.ReloadLogicalDeviceInfo(submoduleInfo, submoduleConnector.ConnectorId, submoduleConfig);

							submoduleConfig.checkModified = true;
						}
					}
				}
			}

			// The guid index used by FindPNDevice and FindPNConfigByDevice is rebuilt so it points
			// at any replaced objects.
			if (updateIndex)
			{
				pnConfig.UpdateIndex();
			}

			if (anyChanges)
			{
                // refreshCount grows once per call that changed anything, and listeners of
                // PNConfigReloaded hear about it at the same time.
                pnConfig.refreshCount++;
                if (PNConfigReloaded != null)
                {
                    PNConfigReloaded(this, new EventArgs());
                }
			}

			return anyChanges;
		}

		/// <summary>
		/// Marks the cached PN devices affected by one structure change and returns whether any was
		/// found. On Modify, a slot that has lost its device marks its parent for reload, and a
		/// cached device marks itself modified. On Remove, Add or Move, the parent is reloaded,
		/// stepping over an explicit connector to the device above it. Add and Move also reload the
		/// node itself, and Move also reloads the old parent.
		/// </summary>
		private bool CheckChange(IPSChange change)
		{
			Guid changedObjectGuid = change.AffectedNode.ObjectGuid;
			PSChangeAction action = change.Action;

			bool anyChanges = false;

            if (action == PSChangeAction.Modify)
            {
                if (typeof(ISlotDeviceObject2).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    IObject obj = change.AffectedNode.GetObject(false);
                    ISlotDeviceObject2 slotDevice = obj as ISlotDeviceObject2;
                    if (slotDevice != null)
                    {
                        bool hasDevice = slotDevice.HasDevice;
                        if (!hasDevice)
                        {
                            IPSNode parentNode = change.AffectedNode.ParentNode;
                            if (parentNode != null)
                            {
                                PNIODevice parent = FindPNDevice(parentNode.ObjectGuid);
                                if (parent != null)
                                {// mark parent to be updated
                                    parent.reload = true;
                                    anyChanges = true;
                                }
                            }
                        }
                    }
                }

                PNIODevice modifiedDevice = FindPNDevice(changedObjectGuid);
                if (modifiedDevice != null)
                {
                    modifiedDevice.modified = true;
                    anyChanges = true;
                }
            }
            else if (action == PSChangeAction.Remove || action == PSChangeAction.Add || action == PSChangeAction.Move)
            {
                IPSNode parentNode = change.AffectedNode.ParentNode;
                if (parentNode != null)
                {
                    if (typeof(IExplicitConnector).IsAssignableFrom(parentNode.ObjectType))
                    {
                        parentNode = parentNode.ParentNode;
                    }
                    PNIODevice modifiedDevice = FindPNDevice(parentNode.ObjectGuid);
                    if (modifiedDevice != null)
                    {
                        modifiedDevice.reload = true;
                        anyChanges = true;
                    }
                }

                if (action == PSChangeAction.Add || action == PSChangeAction.Move)
                {
                    PNIODevice modifiedDevice = FindPNDevice(changedObjectGuid);
                    if (modifiedDevice != null)
                    {
                        modifiedDevice.reload = true;
                        anyChanges = true;
                    }
                }

                if (change.Action == PSChangeAction.Move)
                {
                    IPSMove moveChange = change as IPSMove;
                    IPSNode oldParentNode = moveChange.OldParentNode;
                    if (oldParentNode != null)
                    {
                        PNIODevice modifiedDevice = FindPNDevice(oldParentNode.ObjectGuid);
                        if (modifiedDevice != null)
                        {
                            modifiedDevice.reload = true;
                            anyChanges = true;
                        }
                    }
                }
            }

			return anyChanges;
		}

		/// <summary>
		/// Synchronises PNConfigs with masterGuids: force empties it first, missing masters are
		/// loaded, and entries no longer in the buffer are dropped. Returns only the guids added,
		/// and raises PNConfigReloaded only when that list is not empty.
		/// </summary>
		private List<Guid> ReloadPNConfigs(int projectHandle, bool force)
		{
			List<Guid> changedDevices = new List<Guid>();
			
			if (force)
			{
				PNConfigs.Clear();
			}

			foreach (Guid guid in masterGuids.DeviceGuids)
			{
				if (!PNConfigs.ContainsKey(guid))
				{
					IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, guid);
					
					PNIOConfig pnConfig = configManager.LoadUpdateConfig(deviceInfo);
					// Each newly cached master gets its own diagnostic manager, which
					// RefreshPNConfig carries across later reloads.
					pnConfig.diagManager = new DiagManager(projectHandle, guid);

					PNConfigs[guid] = pnConfig;

					changedDevices.Add(guid);
				}
			}

			List<Guid> existingDevices = new List<Guid>(PNConfigs.Keys);
			foreach (Guid guid in existingDevices)
			{
				if (!masterGuids.DeviceGuids.Contains(guid))
				{
					PNConfigs.Remove(guid);
				}
			}

			// The PLC redundancy flag is recomputed for every cached master, not only new ones, by
			// going from master to PLC to application.
			CheckRedundancyConfig(projectHandle);

            if (changedDevices.Count > 0 && PNConfigReloaded != null)
            {
                PNConfigReloaded(this, new EventArgs());
            }

			return changedDevices;
		}

		private void CheckRedundancyConfig(int projectHandle)
		{
			foreach (PNIOConfig pnIOConfig in PNConfigs.Values)
			{
				Guid pnIOGuid = pnIOConfig.guid;
				Guid plcGuid = ConfigManager.GetPLCGuid(projectHandle, pnIOGuid);
				Guid appGuid = ConfigManager.GetAppGuid(projectHandle, plcGuid);
				pnIOConfig.IsPlcRedundancyActive  = ConfigManager.CheckRedundancyConfig(projectHandle, appGuid);
			}
		}

		/// <summary>
		/// Synchronises PNDeviceConfigs with pnSlaveDeviceGuids like ReloadPNConfigs does for
		/// masters. Devices that have disappeared have their diagnostic manager unregistered before
		/// removal. Returns the guids added in this call.
		/// </summary>
		private List<Guid> ReloadPNDevices(int projectHandle, bool force)
		{
			List<Guid> result = new List<Guid>();
			
			if (force)
			{
				PNDeviceConfigs.Clear();
			}

			foreach (Guid guid in pnSlaveDeviceGuids.DeviceGuids)
			{
				if (!PNDeviceConfigs.ContainsKey(guid))
				{
					IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, guid);

					DeviceData deviceData = new DeviceData();
					IConnector deviceConnector = deviceData.GetDeviceConnector(deviceInfo);

					if (deviceConnector != null)
					{
						DeviceConfig config = DeviceData.LoadDeviceConfig(deviceConnector);

						if (config != null)
						{
							config.module = deviceData.LoadModule(deviceInfo, deviceConnector);
							config.diagManager = new DiagManagerDevice(projectHandle, guid);
							PNDeviceConfigs[guid] = config;
							result.Add(guid);
						}
					}
				}
			}

			List<Guid> existingDevices = new List<Guid>(PNDeviceConfigs.Keys);
			foreach (Guid guid in existingDevices)
			{
				if (!pnSlaveDeviceGuids.DeviceGuids.Contains(guid))
				{
					if (PNDeviceConfigs[guid].diagManager != null)
					{
						PNDeviceConfigs[guid].diagManager.Unregister();
					}
					PNDeviceConfigs.Remove(guid);
				}
			}

			return result;
		}

        /// <summary>
        /// Reloads the safety configurations of the mapped devices for the connector and asks
        /// ConfigManager to rewrite the logical mapping on the device object; the object counts as
        /// mapped when any mapped device exists.
        /// </summary>
        private bool AdjustLogicalMapping(PNIODevice pnDevice, IMetaObject meta, IConnector con)
        {
            int projectHandle = meta.ProjectHandle;
            List<SafetyConfig> inputSC = ConfigManager.LoadSafetyConfigs(projectHandle, con.ConnectorId, pnDevice.mappedDevices);
            bool isMapped = pnDevice.mappedDevices.Count > 0;

            return configManager.AdjustLogicalMapping(meta.Object as IDeviceObject, con, isMapped, inputSC);
        }


		/// <summary>
		/// Returns true when the mapping is consistent. If having mapped devices does not match
		/// mappingPossible, the result is false whatever submodules exist. When both are present,
		/// the submodules are checked against the safety configurations. When neither is present,
		/// the result is true.
		/// </summary>
		private bool CheckLogicalMapping(PNIODevice device, List<Submodule> internalSubmodules, IConnector con)
        {
            bool result = true;
            if (device.mappedDevices.Count > 0 && !device.mappingPossible ||
                device.mappedDevices.Count == 0 && device.mappingPossible)
            {// --> Not Possible, no matter what submodules are there!
                result = false;
            }
            else if (device.mappedDevices.Count > 0 || device.mappingPossible)
            {
                bool isMapped = device.mappedDevices.Count > 0;
                List<SafetyConfig> inputSC = ConfigManager.LoadSafetyConfigs(device.projectHandle, con.ConnectorId, device.mappedDevices);

                result = configManager.CheckLogicalMapping(internalSubmodules, isMapped, inputSC);
            }
			return result;
		}

		/// <summary>
		/// Searches the guid index of each cached master in turn and returns the device from the
		/// first index that contains the guid, or null.
		/// </summary>
		internal PNIODevice FindPNDevice(Guid changeGuid)
		{
			foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
			{
				PNIOConfig pnConfig = pair.Value;

				PNIODevice pnDevice = null;
				if (pnConfig.index.TryGetValue(changeGuid, out pnDevice))
				{
					return pnDevice;
				}
			}

			return null;
		}

		/// <summary>
		/// Adds any new masters before searching, so a device under a master that just appeared is
		/// still found. Returns the master that owns the device, not the device itself.
		/// </summary>
		internal PNIOConfig FindPNConfigByDevice(int projectHandle, Guid objectGuid)
		{
            this.ReloadPNConfigs(projectHandle, false);
            foreach (KeyValuePair<Guid, PNIOConfig> pair in PNConfigs)
			{
				PNIOConfig pnConfig = pair.Value;

				PNIODevice pnDevice = null;
				if (pnConfig.index.TryGetValue(objectGuid, out pnDevice))
				{
					return pnConfig;
				}
			}
			return null;
		}

		/// <summary>
		/// A device counts as a master when it has at least one Parent connector of type 80.
		/// </summary>
		private bool CheckIsMaster(IDeviceManagerInfo deviceInfo)
		{
            return deviceInfo.FindConnectors(80, ConnectorRole.Parent).Count > 0;
		}

		/// <summary>
		/// A device counts as a PN device when it has at least one Parent connector of type 83.
		/// </summary>
		private bool CheckIsPNSlaveDevice(IDeviceManagerInfo deviceInfo)
		{
            return deviceInfo.FindConnectors(83, ConnectorRole.Parent).Count > 0;
		}

        /// <summary>
        /// Runs before each compile. Messages for the application are cleared and both caches are
        /// rebuilt from scratch. Every master on the same PLC as the application is validated and,
        /// when it uses IRT, planned. With adapting enabled, changed IRT data is written in one
        /// compound action. All PN devices are validated last. Any exception is reported through
        /// the message service.
        /// </summary>
        private void OnCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            try {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null) return;

                Guid primaryPLC = ConfigManager.GetPLCGuid(project.Handle, e.ApplicationGuid);

                Guid pouErrorsGuid = Guid.Empty;
                IDeviceManagerMessageStorage messageStorage = APEnvironment.DeviceMgr as IDeviceManagerMessageStorage;
                if (messageStorage != null)
                {
                    pouErrorsGuid = e.ApplicationGuid;
                    // Messages are stored per application guid and TypeGuid, so clearing here
                    // removes only what an earlier compile of this application added.
                    messageStorage.ClearMessages(pouErrorsGuid, TypeGuid);

                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
						try {
							ReloadPNConfigs(projectHandle, true);
							ReloadPNDevices(projectHandle, true);
						}
						catch { }

						Dictionary<PNIOConfig, List<IRTOutputData>> irtDataConfigMap = new Dictionary<PNIOConfig, List<IRTOutputData>>();

						foreach (Guid masterGuid in masterGuids.DeviceGuids)
						{
							if (ConfigManager.GetPLCGuid(project.Handle, masterGuid) == primaryPLC)
							{
								PNIOConfig pnIOConfig = null;
								if (PNConfigs.TryGetValue(masterGuid, out pnIOConfig))
								{
									if (ProfinetCustomization.IsValidationEnabled)
									{
										List<CompileError> errors = configManager.CheckPNConfig(projectHandle, pnIOConfig);
										foreach (CompileError error in errors)
										{
											messageStorage.AddMessage(pouErrorsGuid, error.MasterGuid, TypeGuid, error);
										}

										List<CompileError> ioLinkErrors = IOLinkConfigController.CheckPNConfig(projectHandle, pnIOConfig);
										foreach (CompileError error in ioLinkErrors)
										{
											messageStorage.AddMessage(pouErrorsGuid, error.MasterGuid, TypeGuid, error);
										}
									}

									// Only IRT masters are planned; the rest get an empty list in
									// the map so they still pass through the IRT update step
									// below.
									bool irtCannotBeDeactivated = pnIOConfig.IsIRT;
									if (ProfinetCustomization.IsValidationEnabled || ProfinetCustomization.IsAdaptConfigEnabled)
									{
										try
										{
											IRTDataFactory irtDataFactory = new IRTDataFactory();

                                            // The editor is registered with GsdmlBuffer for the
                                            // duration of planning and removed in finally, even
                                            // when planning throws.
                                            GsdmlBuffer.AddEditor(this);
											try
											{
                                                if (irtCannotBeDeactivated)
                                                {
												    IrtPlanningResult result;
												    List<IRTMessage> messages;
												    List<IRTOutputData> irtOutputData = irtDataFactory.CreateIRTData(projectHandle, pnIOConfig, ConfigManager, out result, out messages);

												    irtDataConfigMap[pnIOConfig] = irtOutputData;

												    // A failed planning result adds one common error
												    // with the "IRT-Planning: " prefix, followed by
												    // every planner message as an indented error on the
												    // master.
												    if (result != IrtPlanningResult.Ok)
												    {
													    IRTMessage planningMessage = IRTErrorInterpreter.CreateCommonError(result);
													    CompileError error = new CompileError(pnIOConfig.guid, "IRT-Planning: " + planningMessage.Text, planningMessage.Severity, pnIOConfig.guid, 0);
													    messageStorage.AddMessage(pouErrorsGuid, error.MasterGuid, TypeGuid, error);
													    foreach (IRTMessage message in messages)
													    {
														    error = new CompileError(pnIOConfig.guid, "    " + message.Text, Severity.Error, pnIOConfig.guid, 0);
														    messageStorage.AddMessage(pouErrorsGuid, error.MasterGuid, TypeGuid, error);
													    }
												    }
                                                }
                                                else
                                                    irtDataConfigMap[pnIOConfig] = new List<IRTOutputData>();
											}
											catch(Exception ex)
											{
												// On failure the master keeps an empty IRT list in
												// the map, and the exception is rethrown to the
												// surrounding catch, which reports it without
												// stopping the other masters.
												irtDataConfigMap[pnIOConfig] = new List<IRTOutputData>();
												throw ex;
											}
                                            finally
                                            {
                                                GsdmlBuffer.RemoveEditor(this);
                                            }
										}
										catch (Exception ex)
										{
											APEnvironment.MessageService.Error("Error calculating IRT Data: " + ex.Message, "ErrorValidateOnCompile");
										}

									}
								}
							}
						}

						if (ProfinetCustomization.IsAdaptConfigEnabled)
						{
							IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
							// transActionStarted is set together with the compound action, so
							// ProjectChanged ignores the structure events caused by writing IRT
							// data.
							undo.BeginCompoundAction("PN Update");
							transActionStarted = true;
							try
							{
								foreach (KeyValuePair<PNIOConfig, List<IRTOutputData>> pair in irtDataConfigMap)
								{
									PNIOConfig pnIOConfig = pair.Key;
									List<IRTOutputData> irtOutputData = pair.Value;

									// IRT data is written only for masters whose planned data
									// differs from what is stored.
									if (ConfigManager.CheckIRTDataChanged(PrimaryProjectHandle, irtOutputData, pnIOConfig))
									{
										ConfigManager.UpdateIRTData(PrimaryProjectHandle, irtOutputData, pnIOConfig);
									}
								}
							}
							catch (Exception ex)
							{
								APEnvironment.MessageService.Error("Error calculating IRT Data: " + ex.Message, "ErrorValidateOnCompile");
							}
							finally
							{
								transActionStarted = false;
								undo.EndCompoundAction();
							}
						}

						// Checks every PN device, not only those on this application's PLC. The
						// errors go both into the device message category and into the
						// application's compile messages.
						List<CompileError> slaveErrors = ValidateDeviceConfig(projectHandle, pnSlaveDeviceGuids.DeviceGuids);

						foreach (CompileError slaveError in slaveErrors)
						{
							messageStorage.AddMessage(pouErrorsGuid, slaveError.MasterGuid, TypeGuid, slaveError);
						}
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error("Error validating config: " + ex.Message, "ErrorValidateOnCompile");
			}
		}

        /// <summary>
        /// After a station name change, updates the peer station name in the ports that point at
        /// the old name, comparing case-insensitively with invariant culture. Only the first
        /// matching port of each PDev is changed. Failures on slave ports are ignored, while
        /// failures on the master's own ports go to the caller.
        /// </summary>
        internal void ChangeStationName(PNIOConfig pnConfig, string stOldStationName, string stNewStationName)
        {
            if (pnConfig != null)
            {
                List<PDevConfig> pdevs = pnConfig.pdevs;
                foreach (PDevConfig pdev in pdevs)
                {
                    PortData portConfig = pdev.ports.Find(x => string.Equals(x.PeerStationName, stOldStationName, StringComparison.InvariantCultureIgnoreCase));
                    if (portConfig != null)
                    {
                        configManager.UpdatePortConfig(pnConfig.projectHandle, pnConfig.guid, portConfig, stNewStationName, portConfig.PeerPortNr, null);
                    }
                }
                foreach (SlaveConfig slave in pnConfig.slaveDevices)
                {
                    List<PDevConfig> pdevs2 = slave.pdevs;
                    foreach (PDevConfig pdev2 in pdevs2)
                    {
                        PortData portConfig2 = pdev2.ports.Find(x => string.Equals(x.PeerStationName, stOldStationName, StringComparison.InvariantCultureIgnoreCase));
                        if (portConfig2 != null)
                        {
                            try
                            {
                                configManager.UpdatePortConfig(pnConfig.projectHandle, slave.guid, portConfig2, stNewStationName, portConfig2.PeerPortNr, null);
                            }
                            catch { }
                        }
                    }
                }
            }
        }
	}
}
