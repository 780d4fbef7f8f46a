/*
 * Checks the CANbus configuration below CANopen managers, writes default device parameters and
 * proposes new COB-IDs. CheckErrors walks a manager and its remote devices and fills shared
 * tables: node IDs, CAN IDs sent and received, baudrate support and several error lists. Its
 * finally block then turns these tables into the Errors list. CheckData runs this for every
 * manager in a project, publishes the messages and collects language-model text and feature flags.
 * GetUnusedNodeId, GetFreeNodeIDs and the COB-ID suggestion methods read the tables left by the
 * latest CheckErrors run, so they depend on it having run first. SetDefaultSettings separately
 * writes SDO, reset, emergency, heartbeat and nodeguarding defaults into a remote device, using
 * its manager's defaults and its EDS file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Extensions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using static System.FormattableString;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Keeps the results of the most recent check in instance state. Each CheckErrors call resets
	/// that state before refilling it, so results from different managers are not combined, except
	/// where CheckData merges features and language-model text.
	/// </summary>
	public sealed class CheckCANbusSettings: IDisposable
	{
		/// <summary>
		/// Selects which parts CheckErrors runs. All flags default to false, so GetFreeNodeIDs and
		/// GetUnusedNodeId, which set only bNodeIDCheck, skip the COB-ID, timing and baudrate
		/// parts, while CheckAndShowErrors turns all four on.
		/// </summary>
		public struct CheckSpecification { public bool bNodeIDCheck, bTimingCheck, bCOBIDCheck, bBaudrateCheck; }

        /// <summary>
        /// Node ID entries of the manager and of every remote device that reaches
        /// other_timeing_checks. Collision reports, heartbeat producer lookups and free-ID searches
        /// all read this table.
        /// </summary>
        private NodeIdCollection _allNodeIds = new NodeIdCollection();
		/// <summary>
		/// Baudrate read from the checked device. It keeps its previous value if reading fails or
		/// the baudrate check is off, and a value of zero skips the final baudrate comparison.
		/// </summary>
		private uint _uiBaudrate = 0;
		/// <summary>
		/// Maps each listed baudrate to a comma-separated list of the devices that do not support
		/// it. An empty string means every device checked so far supports that rate.
		/// </summary>
		private Hashtable _htBaudrates = new Hashtable();
		/// <summary>
		/// Holds at most one entry, keyed by true. That entry gathers the names of all SYNC
		/// producers once a second producer is found.
		/// </summary>
		private SortedList _htMultipleConsumers = new SortedList();
	    /// <summary>
	    /// CAN IDs produced by remote devices (their TPDOs, EMCY, TIME and SYNC objects), each
	    /// mapped to the first provider registered for it.
	    /// </summary>
	    private Dictionary<uint, ICanIdProvider> _dtRxCanIds;
        /// <summary>
        /// CAN IDs the manager itself sends (its own SYNC and TIME objects and the RPDOs it
        /// processes). A key present here or in the receive table marks any later user of that ID
        /// as a duplicate.
        /// </summary>
        private Dictionary<uint, ICanIdProvider> _dtTxCanIds;
		private List<CanErrors> _liGenericErrors = new List<CanErrors>();
        private readonly List<CanErrors> _liInfoMessages = new List<CanErrors>();
        private CANFeatures _features = new CANFeatures();
        /// <summary>
        /// Cache for ConflictedNodeIdsByName. It is set back to null at the start of each check so
        /// it gets rebuilt from the new collisions.
        /// </summary>
        private SortedList<string, uint> _conflictedNodeIdsByName;

        /// <summary>
        /// Replaced for each manager processed, so after a run it holds only the last manager's
        /// results. Its errors are copied into the generic and timing lists.
        /// </summary>
        public CheckSafetySettings Safetycheck { get; private set; } = new CheckSafetySettings();

        /// <summary>
        /// COB-IDs that are restricted or extended, with one error entry per offending provider.
        /// </summary>
        public List<CobIdError> InvalidCobIds { get; private set; } = new List<CobIdError>();

        /// <summary>
        /// Duplicate COB-ID errors keyed by CAN ID. Each error first names the provider that held
        /// the ID before, and every later user of that ID is appended to ConflictedCobIdProviders.
        /// </summary>
        public Dictionary<uint, CobIdError> DoubleCobIds { get; private set; } = new Dictionary<uint, CobIdError>();

        public List<TimingError> liTimingErrors { get; private set; } = new List<TimingError>();

        /// <summary>
        /// Clears the collections and then sets the fields to null. Members that read these fields,
        /// such as HeartbeatProducer, ConflictedNodeIdsByName or the suggestion methods, rely on
        /// being called before this.
        /// </summary>
        public void Dispose()
		{
			_htBaudrates.Clear(); DoubleCobIds.Clear();InvalidCobIds.Clear();_htMultipleConsumers.Clear();liTimingErrors.Clear();_liGenericErrors.Clear();

			_allNodeIds = null;
	        _conflictedNodeIdsByName = null;
			_htBaudrates = null;
			DoubleCobIds = null;
			InvalidCobIds = null;
			_htMultipleConsumers = null;
			liTimingErrors = null;
			_liGenericErrors = null;
		}

	    /// <summary>
	    /// When set, ShowErrors hands it every message that carries an Error during a
	    /// language-model run.
	    /// </summary>
	    internal BeforeCompileEventArgs BeforeCompileArgs { get; set; }
        /// <summary>
        /// Reads the producer settings stored in the node entries, so it reflects the latest
        /// CheckErrors run.
        /// </summary>
        public Dictionary<uint, HeartbeatProducingParameter> HeartbeatProducer { get { return _allNodeIds.GetHeartbeatProducerSettings(); } }

	    public CANFeatures Features { get { return _features; } }

	    /// <summary>
	    /// Maps each node's display text to the node ID it shares with another node. It is built
	    /// lazily from GetNodeIdCollisions, and when two entries produce the same text the first
	    /// one found is kept.
	    /// </summary>
	    public SortedList<string, uint> ConflictedNodeIdsByName
        {
            get
            {
                if (_conflictedNodeIdsByName == null)
                {
                    _conflictedNodeIdsByName = new SortedList<string, uint>();
                    foreach (var conflict in _allNodeIds.GetNodeIdCollisions())
                    {
                        var conflictingNodeId = conflict.Key;
                        foreach (var conflictingNodeData in conflict.Value)
                        {
                            foreach (var nodeId in conflictingNodeData.GetNodeIdDisplayTexts(conflictingNodeId))
                            {
                                if (!_conflictedNodeIdsByName.ContainsKey(nodeId))
                                    _conflictedNodeIdsByName.Add(nodeId, conflictingNodeId);
                            }
                        }
                    }
                }
                return _conflictedNodeIdsByName;
            }
        }

	    /// <summary>
	    /// Collisions are computed from the node table filled by the latest run.
	    /// </summary>
	    public Dictionary<uint, List<NodeIdInfo>> GetNodeIdCollisions()
	    {
	        return _allNodeIds.GetNodeIdCollisions();
	    }

	    /// <summary>
	    /// Bus task cycle time of the last manager processed. Its unit is 1000 times finer than the
	    /// millisecond settings: heartbeat, TIME, guard and event times are multiplied by 1000
	    /// before comparison, and CycleTime / 1000 is what gets displayed. It is reset to zero for
	    /// each entry before the manager branch sets it.
	    /// </summary>
	    public long CycleTime { get; private set; }
		/// <summary>
		/// Set only when a remote device produces SYNC. The manager's own SYNC producing sets just
		/// the feature flag.
		/// </summary>
		public bool SyncProducerAvailable { get; private set; }

		#region common function for error check

		/// <summary>
		/// Runs all four checks and then publishes the messages; CheckData calls this once per
		/// manager.
		/// </summary>
		private void CheckAndShowErrors(IDeviceObject masterdevice, bool bCreateLanguageModel)
		{
			var checks = new CheckSpecification { bBaudrateCheck = true, bCOBIDCheck = true, bNodeIDCheck = true, bTimingCheck = true };

			CheckErrors(masterdevice, checks);
			ShowErrors(bCreateLanguageModel);
		}

		/// <summary>
		/// Resets every table, then walks the entries below masterdevice. A CANopen manager first
		/// registers its own redundancy, SYNC, heartbeat and TIME data. Then each remote device
		/// below it is checked for PDO, EMCY, TIME and SYNC COB-IDs, baudrate support, SDO channels
		/// and timing. Order matters because each CAN ID is compared only against IDs registered
		/// earlier. A negative project handle skips the reset, but the finally block still rebuilds
		/// Errors from whatever state is present.
		/// </summary>
		public void CheckErrors(IDeviceObject masterdevice, CheckSpecification checks)
	    {   
		    try
		    {
                CANConfigurationManager configManager = new CANConfigurationManager();
                // Features are rebuilt on every run; CheckData later merges them across managers.
                this._features = new CANFeatures();
				int iProjectHandle = masterdevice.MetaObject.ProjectHandle;
				if(iProjectHandle >= 0)
				{
					IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				    string syncProducerNodeName = string.Empty;

					 // Dropping the cache forces ConflictedNodeIdsByName to recompute from the new
					 // node table.
					 _conflictedNodeIdsByName = null;
					_allNodeIds  = new NodeIdCollection();

                    _dtRxCanIds = new Dictionary<uint, ICanIdProvider>();
                    _dtTxCanIds = new Dictionary<uint, ICanIdProvider>();
					_htBaudrates.Clear();
					InvalidCobIds.Clear();
					_htMultipleConsumers.Clear();
					SyncProducerAvailable = false;
					DoubleCobIds.Clear();
					liTimingErrors.Clear();
					_liGenericErrors.Clear();
				    _liInfoMessages.Clear();

	                #region initialize

					// A baudrate hash table, which includes an entry for every baudrate.
					// When a module doesnt support a baudrate, its name will be added.
					// Using this list, the used baudrate will checked versus all supported baudrates.
					// If the used baudrate isnt supported by one or more modul, 
					// the names of all these moduls will be shown.
					_htBaudrates.Add((uint)10, string.Empty);
					_htBaudrates.Add((uint)20, string.Empty);
					_htBaudrates.Add((uint)50, string.Empty);
					_htBaudrates.Add((uint)100, string.Empty);
					_htBaudrates.Add((uint)125, string.Empty);
					_htBaudrates.Add((uint)250, string.Empty);
					_htBaudrates.Add((uint)500, string.Empty);
					_htBaudrates.Add((uint)800, string.Empty);
					_htBaudrates.Add((uint)1000, string.Empty);
                    // get the baudrate of the CAN device. 
                    if (checks.bBaudrateCheck)
					{
						try
						{
							// A failure here leaves _uiBaudrate at its previous value instead of
							// aborting the check.
							_uiBaudrate = CANHelper.GetBaudrate(masterdevice);
						}
						catch
						{
						}
					}

					//get Implicit-Connector
                    var slaveGuids = masterdevice.DeviceIdentification.Type == CANConstants.CAN_TYPE ? masterdevice.MetaObject.SubObjectGuids : null;
					// When masterdevice is not itself of the CAN bus type, its children are
					// searched for the first explicit connector of that type. That connector's
					// children become the entries to check.
					if (slaveGuids == null)
					{
						IMetaObject EnvironmentMeta = null;
						foreach (Guid guid in masterdevice.MetaObject.SubObjectGuids)
						{
							EnvironmentMeta = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
							if (EnvironmentMeta != null && EnvironmentMeta.Object is IExplicitConnector)
							{
								IExplicitConnector connector = EnvironmentMeta.Object as IExplicitConnector;
								if (connector != null && connector.ModuleType == CANConstants.CAN_TYPE)
								{
									slaveGuids = EnvironmentMeta.SubObjectGuids;
									break;
								}
							}
						}
					}

					// A CANopen manager passed in directly is checked as the only entry, replacing
					// any list found above.
					if (masterdevice.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
					{
						slaveGuids = new Guid[1];
						slaveGuids[0] = masterdevice.MetaObject.ObjectGuid;
					}
				    // With neither a CAN connector nor a manager there is nothing to check, but
				    // the finally block still builds Errors.
				    if (slaveGuids == null)
				        return;

                    foreach (Guid slaveGuid in slaveGuids)
					{
						DeviceObjectFromEditor deviceObjFromEditor = new DeviceObjectFromEditor(iProjectHandle, slaveGuid, null);
						IDeviceObject slavedevice = deviceObjFromEditor.Device;
						if (slavedevice != null)
						{
                            // Node ID of this entry. For a manager it is the manager's own ID, and
                            // it enters the node table only inside the manager branch.
                            var NodeID = CANConfigurationManager.GetNodeID(slavedevice);
                            var slaveData = new NodeIdInfo(slavedevice.MetaObject, NodeID);
                            // Cycle time and the compile and diagnostic-string flags restart for
                            // every entry; only the manager branch changes them.
                            CycleTime = 0;
                            _features.bConditionalCompile = true;
                            _features.bDiagStrings = true;

                            if (slavedevice != null && slavedevice.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
                            {
                                var redundancyData = new RedundancyParameter();
                                // Redundancy is read from the manager's parameters, and the
                                // project's redundancy state is used when those cannot be read.
                                // When redundancy is enabled, its extra node ID is added to the
                                // manager's node entry.
                                if (configManager.ReadRedundancyParameter(slavedevice, out redundancyData))
                                {
                                    if (redundancyData.bRedundancyEnabled)
                                        slaveData.AddRedundancyNodeId(redundancyData.uiNodeID);
                                    _features.bRedundancy = redundancyData.bRedundancyEnabled;
                                }
                                else
                                    _features.bRedundancy = DeviceObjectHelper.IsRedundancyActive(iProjectHandle, slaveGuid);
                                CycleTime = CANHelper.GetBusTaskCycleTime(slavedevice as IDeviceObject2);

                                IConnector connManager = CANHelper.GetCANManagerConnector(slavedevice);
                                if (connManager != null)
                                {
                                    // Each flag turns off only when its parameter parses as true.
                                    // A missing parameter or an unparsable value leaves
                                    // conditional compile and diagnostic strings on.
                                    if (connManager.HostParameterSet.Contains(CANConstants.CAN_DISABLE_CONDITIONALCOMPILE))
                                    {
                                        bool disabled = false;
                                        bool.TryParse(((IDataElement)connManager.HostParameterSet.GetParameter(CANConstants.CAN_DISABLE_CONDITIONALCOMPILE)).Value, out disabled);
                                        if (disabled)
                                            _features.bConditionalCompile = false;
                                    }
                                    if (connManager.HostParameterSet.Contains(CANConstants.CAN_DISABLE_DIAGSTRINGS))
                                    {
                                        bool disabled = false;
                                        bool.TryParse(((IDataElement)connManager.HostParameterSet.GetParameter(CANConstants.CAN_DISABLE_DIAGSTRINGS)).Value, out disabled);
                                        if (disabled)
                                            _features.bDiagStrings = false;
                                    }
                                
                                    //SYNC
                                    var syncData = new SyncParameters(); 
                                    // The manager's own SYNC. When producing, its CAN ID is
                                    // compared with IDs already registered and then stored in the
                                    // transmit table. Any SYNC that is not disabled is also
                                    // checked for a restricted or extended ID.
                                    if (configManager.ReadSyncParameter(slavedevice, out syncData))
                                    {
                                        if (syncData.eSyncType == SyncType.SYNC_PRODUCING)
                                        {
                                            syncProducerNodeName = (slavedevice as IObject).MetaObject.Name;
                                            _features.bSyncProducing = true;
                                            ICanIdProvider conflictedIdProvider;
                                            if (checks.bTimingCheck && CANopenCustomization.SyncCycleTimeCheck && CycleTime > 0)
                                            {
                                                var syncCycleTime = syncData.uiSyncCycleTime;
                                                // Example: CycleTime 10000 and a SYNC cycle of 25000
                                                // leave a remainder of 5000, so a SyncTime error is
                                                // added. A SYNC cycle smaller than CycleTime is an
                                                // error as well.
                                                if (syncCycleTime % CycleTime != 0 || CycleTime > syncCycleTime)
                                                {
                                                    liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.SyncTime, (slavedevice as IObject).MetaObject.ObjectGuid, (slavedevice as IObject).MetaObject.Name, syncData.uiSyncCycleTime.ToString(), (CycleTime / 1000).ToString()));
                                                }
                                            }
                                            // Duplicate handling used for every producer below:
                                            // the first clash on a CAN ID creates one error naming
                                            // the earlier provider, and each further provider of
                                            // that ID is appended to it.
                                            if (_dtTxCanIds.TryGetValue(syncData.CanId, out conflictedIdProvider) || _dtRxCanIds.TryGetValue(syncData.CanId, out conflictedIdProvider))
                                            {
                                                CobIdError cobIDerror;
                                                if (!DoubleCobIds.TryGetValue(syncData.CanId, out cobIDerror))
                                                {
                                                    cobIDerror = new CobIdError(CobIdError.CobIdErrorType.DuplicateCobId, slaveGuid, conflictedIdProvider);
                                                    DoubleCobIds.Add(syncData.CanId, cobIDerror);
                                                }
                                                cobIDerror.ConflictedCobIdProviders.Add(syncData);
                                            }
                                            // The indexer assignment lets the manager's SYNC
                                            // replace an earlier entry for this ID instead of
                                            // throwing.
                                            _dtTxCanIds[syncData.CanId] = syncData;
                                        }
                                        if (syncData.eSyncType != SyncType.DISABLED)
                                        {
                                            if (CobIdHelper.IsRestrictedCobId(syncData.CanId) || CobIdHelper.IsExtendendCobId(syncData.CanId))
                                            {
                                                InvalidCobIds.Add(new CobIdError(CobIdError.CobIdErrorType.InvalidCobId, slaveGuid, syncData));
                                            }
                                        }
                                    }

                                    //Heartbeat Produced
                                    HeartbeatProducingParameter heartbeatProducer;
                                    // Producer time in milliseconds is multiplied by 1000 to
                                    // compare with CycleTime. With CycleTime 10000, 20 ms passes
                                    // because 20000 is a multiple, while 25 ms or 5 ms fails.
                                    if (configManager.ReadHeartbeatProducingParameter(slavedevice, out heartbeatProducer))
                                    {
                                        if (heartbeatProducer.uiProducerTime != 0)
                                        {
                                            slaveData.AddHeartbeatProducerSettings(heartbeatProducer);

                                            if (checks.bTimingCheck && CycleTime != 0)
                                            {
                                                long milliseconds = heartbeatProducer.uiProducerTime;
                                                milliseconds *= 1000;
                                                if (milliseconds % CycleTime != 0 || CycleTime > milliseconds)
                                                {
                                                    liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.Heartbeat, (slavedevice as IObject).MetaObject.ObjectGuid, (slavedevice as IObject).MetaObject.Name, heartbeatProducer.uiProducerTime.ToString(), (CycleTime / 1000).ToString()));
                                                }
                                            }
                                            _features.bHeartbeatProducing = true;
                                        }
                                        // With redundancy on, a heartbeat is required, and its
                                        // scaled time must equal CycleTime exactly rather than
                                        // just be a multiple of it.
                                        if (_features.bRedundancy)
                                        {
                                            if (!_features.bHeartbeatProducing)
                                            {
                                                _liGenericErrors.Add(new CanErrors(CanErrors.CanErrorType.RedundancyNoHeartbeat, (slavedevice as IObject).MetaObject.ObjectGuid, (slavedevice as IObject).MetaObject.Name));
                                            }
                                            else if (CycleTime != 0 && CycleTime != heartbeatProducer.uiProducerTime * 1000)
                                            {
                                                liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.Redundancy, (slavedevice as IObject).MetaObject.ObjectGuid, (slavedevice as IObject).MetaObject.Name, heartbeatProducer.uiProducerTime.ToString(), (CycleTime / 1000).ToString()));
                                            }
                                        }
                                    }

                                    //Time Stamp
                                    TimeParameters canTimeStamp;
                                    // The manager's TIME producer follows the SYNC pattern. An
                                    // exception from the timing calculation is swallowed so the
                                    // COB-ID checks still run.
                                    if (configManager.ReadTimeParameter(slavedevice, out canTimeStamp))
                                    {
                                        if (canTimeStamp.TimeType == TimeType.Producing)
                                        {
                                            _features.bTimeProducing = true;
                                            ICanIdProvider conflictedIdProvider;
                                            try
                                            {
                                                if (checks.bTimingCheck && CycleTime > 0)
                                                {
                                                    var producingTime = 1000 * canTimeStamp.ProducerTime;
                                                    if (producingTime % CycleTime != 0 || CycleTime > producingTime)
                                                    {
                                                        liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.Time, (slavedevice as IObject).MetaObject.ObjectGuid, (slavedevice as IObject).MetaObject.Name, canTimeStamp.ProducerTime.ToString(), (CycleTime / 1000).ToString()));
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            if (_dtTxCanIds.TryGetValue(canTimeStamp.CanId, out conflictedIdProvider) || _dtRxCanIds.TryGetValue(canTimeStamp.CanId, out conflictedIdProvider))
                                            {
                                                CobIdError cobIDerror;
                                                if (!DoubleCobIds.TryGetValue(canTimeStamp.CanId, out cobIDerror))
                                                {
                                                    cobIDerror = new CobIdError(CobIdError.CobIdErrorType.DuplicateCobId, slaveGuid, conflictedIdProvider);
                                                    DoubleCobIds.Add(canTimeStamp.CanId, cobIDerror);
                                                }
                                                cobIDerror.ConflictedCobIdProviders.Add(canTimeStamp);
                                            }
                                            _dtTxCanIds[canTimeStamp.CanId] = canTimeStamp;

                                            if (CobIdHelper.IsRestrictedCobId(canTimeStamp.CanId) || CobIdHelper.IsExtendendCobId(canTimeStamp.CanId))
                                            {
                                                InvalidCobIds.Add(new CobIdError(CobIdError.CobIdErrorType.InvalidCobId, slaveGuid, canTimeStamp));
                                            }
                                        }
                                    }
                                }

                                _features.bDeviceScan = CANHelper.IsDeviceScanSupported(slavedevice as IDeviceObject2);

                                // The manager's node entry is added before any remote device, so
                                // heartbeat consumers below can find it as a producer.
                                _allNodeIds.AddNodeIdInfo(slaveData);

                                //Check for the CANopenRemoteDevice which is attached to this CanOpenManager
                                foreach (Guid moduleID in (slavedevice as IObject).MetaObject.SubObjectGuids)
                                {
                                    // Only children whose CANopen type is a remote device or a
                                    // safety remote device are checked; other modules are skipped.
                                    CANopenDeviceType modDeviceType = CANHelper.GetCANopenDeviceType(iProjectHandle, moduleID);
                                    if (modDeviceType == CANopenDeviceType.CANOPEN_REMOTEDEVICE || modDeviceType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
                                    {
                                        deviceObjFromEditor = new DeviceObjectFromEditor(iProjectHandle, moduleID, null);
                                        IDeviceObject childdevice = deviceObjFromEditor.Device;

                                        IMetaObject childmeta = childdevice is null ? null : childdevice.MetaObject;
                                        var childNodeID = CANConfigurationManager.GetNodeID(childdevice);
                                        var childData = new NodeIdInfo(childmeta, childNodeID);

                                        if (checks.bCOBIDCheck)
                                        {
                                            // this builds a cOB-Id table for all RPDOs/TPDOs and checks also the COB-Id range
                                            CheckPdos(checks, childdevice, slaveGuid, childmeta);
                                            
                                            // check emcy cob id
                                            EmcyParameters canEmcy;
                                            // EMCY is checked only when enabled. Its ID is
                                            // compared with both tables but stored only in the
                                            // receive table, and only when not already present, so
                                            // the first provider stays the reference.
                                            if (configManager.ReadEmcyParameter(childdevice, out canEmcy) && canEmcy.Enabled)
                                            {
                                                ICanIdProvider conflictedIdProvider;
                                                if (_dtTxCanIds.TryGetValue(canEmcy.CanId, out conflictedIdProvider) || _dtRxCanIds.TryGetValue(canEmcy.CanId, out conflictedIdProvider))
                                                {
                                                    CobIdError cobIDerror;
                                                    if (!DoubleCobIds.TryGetValue(canEmcy.CanId, out cobIDerror))
                                                    {
                                                        cobIDerror = new CobIdError(CobIdError.CobIdErrorType.DuplicateCobId, slaveGuid, conflictedIdProvider);
                                                        DoubleCobIds[canEmcy.CanId] = cobIDerror;
                                                    }
                                                    cobIDerror.ConflictedCobIdProviders.Add(canEmcy);
                                                }

                                                if (CobIdHelper.IsRestrictedCobId(canEmcy.CanId) || CobIdHelper.IsExtendendCobId(canEmcy.CanId))
                                                {
                                                    InvalidCobIds.Add(new CobIdError(CobIdError.CobIdErrorType.InvalidCobId, slaveGuid, canEmcy));
                                                }

                                                if (!_dtRxCanIds.ContainsKey(canEmcy.CanId))
                                                    _dtRxCanIds[canEmcy.CanId] = canEmcy;
                                            }

                                            // check time cob id
                                            TimeParameters canTimeStamp;
                                            // A remote device's TIME counts as a duplicate only
                                            // when producing. Any TIME that is not disabled is
                                            // still range-checked and registered in the receive
                                            // table.
                                            if (configManager.ReadTimeParameter(childdevice, out canTimeStamp))
                                            {
                                                if (canTimeStamp.TimeType == TimeType.Producing)
                                                {
                                                    ICanIdProvider conflictedIdProvider;
                                                    if (_dtTxCanIds.TryGetValue(canTimeStamp.CanId, out conflictedIdProvider) || _dtRxCanIds.TryGetValue(canTimeStamp.CanId, out conflictedIdProvider))
                                                    {
                                                        CobIdError cobIDerror;
                                                        if (!DoubleCobIds.TryGetValue(canTimeStamp.CanId, out cobIDerror))
                                                        {
                                                            cobIDerror = new CobIdError(CobIdError.CobIdErrorType.DuplicateCobId, slaveGuid, conflictedIdProvider);
                                                            DoubleCobIds[canTimeStamp.CanId] = cobIDerror;
                                                        }
                                                        cobIDerror.ConflictedCobIdProviders.Add(canTimeStamp);
                                                    }
                                                }

                                                if (canTimeStamp.TimeType != TimeType.Disabled)
                                                {
                                                    if (CobIdHelper.IsRestrictedCobId(canTimeStamp.CanId) || CobIdHelper.IsExtendendCobId(canTimeStamp.CanId))
                                                    {
                                                        InvalidCobIds.Add(new CobIdError(CobIdError.CobIdErrorType.InvalidCobId, slaveGuid, canTimeStamp));
                                                    }
                                                }

                                                if (canTimeStamp.TimeType != TimeType.Disabled && !_dtRxCanIds.ContainsKey(canTimeStamp.CanId))
                                                    _dtRxCanIds[canTimeStamp.CanId] = canTimeStamp;
                                            }
                                        }

                                        // Each baudrate the device reports as unsupported gets the
                                        // device name appended with a comma. For example, devices
                                        // X and Y both lacking 800 leave X, Y under 800.
                                        var supFun = CANHelper.GetSupportedFunctions(childdevice);
                                        foreach (KeyValuePair<uint, bool> kvp in supFun.dtBaudrateSupported)
                                        {
                                            if (!kvp.Value)
                                            {
                                                if (!string.IsNullOrEmpty(_htBaudrates[kvp.Key] as string))
                                                    _htBaudrates[kvp.Key] = _htBaudrates[kvp.Key] + ", ";
                                                _htBaudrates[kvp.Key] = _htBaudrates[kvp.Key] + childmeta.Name;
                                            }
                                        }

                                        // Without a remote-device connector, the SYNC, SDO-channel
                                        // and timing checks are skipped and the device's node
                                        // entry is never added.
                                        IConnector remoteconnector = CANHelper.GetRemoteDeviceConnector(childdevice);
                                        if (remoteconnector != null)
                                        {
                                            // this builds a cOB-Id table for the SYNC, which is configured in the CANOpenRemoteDevice
                                            SyncParameters canSProd;
                                            // The first SYNC producer found, manager or remote
                                            // device, sets syncProducerNodeName. A later producer
                                            // creates the single MultipleSyncProducer error with
                                            // that first name and then appends its own name;
                                            // manager A followed by device B gives A, B.
                                            if (configManager.ReadSyncParameter(childdevice, out canSProd) && canSProd.eSyncType == SyncType.SYNC_PRODUCING)
                                            {
                                                SyncProducerAvailable = true;
                                                // the Syncproducer was already found
                                                if (syncProducerNodeName != string.Empty)
                                                {
                                                    CanErrors iMultiSyncProducer;
                                                    if (_htMultipleConsumers.Count == 0)
                                                    {
                                                        iMultiSyncProducer = new CanErrors(CanErrors.CanErrorType.MultipleSyncProducer, childmeta.ObjectGuid, syncProducerNodeName);
                                                        _htMultipleConsumers.Add(true, iMultiSyncProducer);
                                                    }
                                                    object[] wParams = (_htMultipleConsumers[true] as CanErrors).Params;
                                                    wParams[0] = wParams[0] + ", " + childmeta.Name;
                                                }
                                                else
                                                {
                                                    syncProducerNodeName = childmeta.Name;
                                                }

                                                if (checks.bCOBIDCheck)
                                                {
                                                    ICanIdProvider conflictedIdProvider;
                                                    if (_dtTxCanIds.TryGetValue(canSProd.CanId, out conflictedIdProvider) || _dtRxCanIds.TryGetValue(canSProd.CanId, out conflictedIdProvider))
                                                    {
                                                        CobIdError cobIDerror;
                                                        if (!DoubleCobIds.TryGetValue(canSProd.CanId, out cobIDerror))
                                                        {
                                                            cobIDerror = new CobIdError(CobIdError.CobIdErrorType.DuplicateCobId, slaveGuid, conflictedIdProvider);
                                                            DoubleCobIds[canSProd.CanId] = cobIDerror;
                                                        }
                                                        cobIDerror.ConflictedCobIdProviders.Add(canSProd);
                                                    }

                                                    if (CobIdHelper.IsRestrictedCobId(canSProd.CanId) || CobIdHelper.IsExtendendCobId(canSProd.CanId))
                                                    {
                                                        InvalidCobIds.Add(new CobIdError(CobIdError.CobIdErrorType.InvalidCobId, slaveGuid, canSProd));
                                                    }

                                                    //Sync Producer: CobId is only saved in "master-section" if no Sync-Producer was found before
                                                    if (!_dtRxCanIds.ContainsKey(canSProd.CanId))
                                                        _dtRxCanIds[canSProd.CanId] = canSProd;
                                                }
                                            }

                                            // SDO channel configuration. The length parameter is
                                            // parsed from IEC integer text, and that many bytes
                                            // are read from the config string. Byte positions are
                                            // numbered from 2 upward, and each byte from 1 to 127
                                            // registers an additional SDO channel for its
                                            // position. For example, bytes 0, 5, 200 register only
                                            // position 3 with value 5.
                                            if (checks.bNodeIDCheck && remoteconnector.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
                                            {
                                                string stValue;
                                                int iConfigLength = 0;
                                                byte[] arrByteConfig = null;

                                                stValue = ((IDataElement)remoteconnector.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH)).Value;
                                                TypeClass tpInner;
                                                object val;
                                                converterFromIEC.GetInteger(stValue, out val, out tpInner);
                                                iConfigLength = Convert.ToInt32(val);

                                                if (iConfigLength > 0 && remoteconnector.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                                                {
                                                    stValue = ((IDataElement)remoteconnector.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG)).Value;
                                                    arrByteConfig = ConvertHelper.ConvertStringToArray(stValue, iConfigLength);
                                                    if (arrByteConfig != null)
                                                    {
                                                        int searchEntry = 2;
                                                        foreach (byte actValue in arrByteConfig)
                                                        {
                                                            if (actValue > 0 && actValue < 128)
                                                            {
                                                                childData.AddAdditionalSdoChannel((uint)searchEntry, actValue);
                                                            }
                                                            searchEntry++;
                                                        }
                                                    }
                                                }
                                            }

                                            // Runs the heartbeat, DCF-baudrate and nodeguarding
                                            // checks for this device and adds its node entry.
                                            other_timeing_checks(slavedevice, checks, iProjectHandle, configManager, childdevice, childmeta, childNodeID, childData, supFun, remoteconnector);
                                        }

                                        // Set once any device has a parent connector of module
                                        // type 0x0101 whose interface starts with canopen.module
                                        // and which carries a variable adapter. After that it
                                        // stays true and later devices are no longer scanned.
                                        if (!_features.bModularDevices)
                                        {
                                            foreach (IConnector conn in childdevice.Connectors)
                                            {
                                                if (conn.ModuleType == 0x0101 && conn.ConnectorRole == ConnectorRole.Parent)
                                                {
                                                    if (conn.Interface.StartsWith("canopen.module", StringComparison.InvariantCultureIgnoreCase))
                                                    {
                                                        foreach (IAdapter adapter in conn.Adapters)
                                                        {
                                                            if (adapter is IVarAdapter)
                                                            {
                                                                _features.bModularDevices = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (_features.bModularDevices)
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
							    //check the Safety Stuff for CRC and if all boards are connected
                                Safetycheck = new CheckSafetySettings();
                                // A new instance is created for each manager, so Safetycheck
                                // afterwards reflects only the last manager checked.
                                Safetycheck.CheckErrors(slavedevice);
                                _liGenericErrors.AddRange(Safetycheck.COBIDErrors);
                                _liGenericErrors.AddRange(Safetycheck.MappingErrors);
                                _liGenericErrors.AddRange(Safetycheck.CRCErrors);
                                liTimingErrors.AddRange(Safetycheck.TimingErrors);
                            }
                        }
					}

					// After all devices are done, an error is raised if the used baudrate is not
					// one of the listed values or if any device was recorded as not supporting it.
					// The error names the master's parent object and the devices that lack the
					// rate.
					if (_htBaudrates.Count != 0 && _uiBaudrate != 0)
					{
						if(!_htBaudrates.ContainsKey(_uiBaudrate) || (string)_htBaudrates[_uiBaudrate] != string.Empty)
						{
							try
							{
								var MetaMaster = APEnvironment.ObjectMgr.GetMetaObjectStub(masterdevice.MetaObject.ProjectHandle, masterdevice.MetaObject.ParentObjectGuid);
								_liGenericErrors.Add(new CanErrors(CanErrors.CanErrorType.Baudrate, masterdevice.MetaObject.ParentObjectGuid, MetaMaster.Name, _uiBaudrate.ToString(), (string)_htBaudrates[_uiBaudrate]));
							}
							catch
							{
							}
						}
					}
					#endregion

					// An AutoSolveInfo note is added whenever timing errors or safety CRC errors
					// exist.
					if (liTimingErrors.Count > 0 || Safetycheck.CRCErrors.Count > 0)
					{
                        _liInfoMessages.Add(new CanErrors(CanErrors.CanErrorType.AutoSolveInfo, masterdevice.MetaObject.ObjectGuid, masterdevice.MetaObject.Name));
                    }
                }
	    }
	    finally
	    {
	        // Errors is rebuilt even after an exception or an early return, so callers always find
	        // a list.
	        UpdateErrorsList();
	    }
	    }

	    /// <summary>
	    /// Per remote device: the heartbeat parts run when the timing or node-ID check is on, the
	    /// DCF baudrate part when the baudrate check is on, and nodeguarding when the timing check
	    /// is on. The node entry is added at the end in every case.
	    /// </summary>
	    private void other_timeing_checks(IDeviceObject masterdevice, CheckSpecification checks, int iProjectHandle, CANConfigurationManager configManager, IDeviceObject childdevice, IMetaObject childmeta,
            uint childNodeID, NodeIdInfo childData, SupportedFunctions supFun, IConnector remoteconnector)
	    {
            if (checks.bTimingCheck || checks.bNodeIDCheck) // if noone of these two checks is done, then there is no need to process the next lines
	        {
	            HeartbeatProducingParameter heartbeatProducer;
	            // A heartbeat producer counts only if the device supports it, the connector has
	            // the producer-time parameter and the value can be read. A non-zero time marks the
	            // feature and records the device as a producer for consumer checks.
	            if (supFun.bHeartbeatProducing && remoteconnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) && configManager.ReadHeartbeatProducingParameter(childdevice, out heartbeatProducer))
	            {
	                if (checks.bTimingCheck)
	                {
	                    if (CycleTime != 0)
	                    {
	                        long milliseconds = heartbeatProducer.uiProducerTime * 1000;
	                        if (milliseconds != 0)
	                        {
	                            if (milliseconds % CycleTime != 0 || CycleTime > milliseconds)
	                            {
	                                liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.Heartbeat, childmeta.ObjectGuid, childmeta.Name, heartbeatProducer.uiProducerTime.ToString(), (CycleTime / 1000).ToString()));
	                            }
	                        }
	                    }
	                }
	                if (heartbeatProducer.uiProducerTime != 0)
	                {
	                    _features.bHeartbeat = true;
	                    childData.AddHeartbeatProducerSettings(heartbeatProducer);
	                }
	            }
	        }

            if (checks.bTimingCheck || checks.bNodeIDCheck) // if noone of these two checks is done, then there is no need to process the next lines
			{
                    List<HeartbeatConsumingParameter> heartBeatConsumerMaster;
                    // Each consumer with a non-zero node ID is checked. Pointing at its own node
                    // is an error. Otherwise the producer is looked up among node entries added so
                    // far, so a consumer that refers to a device added later is reported as not
                    // found.
                    if (configManager.ReadHeartbeatConsumingParameter(childdevice, out heartBeatConsumerMaster))
                    {
                        foreach (HeartbeatConsumingParameter heartBeatConsumer in heartBeatConsumerMaster)
                        {
                            if (heartBeatConsumer.uiNodeID != 0)
                            {
                                if (heartBeatConsumer.uiNodeID == childNodeID)
                                {
                                    _liGenericErrors.Add(new CanErrors(CanErrors.CanErrorType.SelfreferencingHeartbeatConsumer, childmeta.ObjectGuid, childmeta.Name, childNodeID.ToString()));
                                }
                                else
                                {
                                    var producerData = _allNodeIds.GetByHeartbeatProducerNodeId(heartBeatConsumer.uiNodeID);
                                    if (producerData.Count > 0)
                                    {
                                        if (producerData.Count == 1)
                                        {
                                            var prodData = producerData[0];
                                            var prodParam = prodData.HeartbeatProducerSettings.Value;
                                            // The consumer time must be strictly greater than the
                                            // producer time: consumer 100 with producer 100 is an
                                            // error, while 150 with producer 100 passes. When
                                            // several producers share that node ID, no comparison
                                            // is made.
                                            if (heartBeatConsumer.uiConsumingTime <= prodParam.uiProducerTime)
                                            {
                                                liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.HeartbeatConsuming, childmeta.ObjectGuid, childmeta.Name, heartBeatConsumer.uiConsumingTime.ToString(), prodData.DeviceName, prodParam.uiProducerTime.ToString()));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no producer found, the message shows the node ID
                                        // followed by a device name in parentheses. The name is
                                        // used when exactly one node has that ID; otherwise the
                                        // unknown-device text appears.
                                        string UnknownDevice = heartBeatConsumer.uiNodeID.ToString() + " ({0})";
                                        var nodeIds = _allNodeIds.GetByNodeId(heartBeatConsumer.uiNodeID);
                                        if (nodeIds.Count == 1)
                                            UnknownDevice = string.Format(UnknownDevice, nodeIds[0].DeviceName);
                                        else
                                            UnknownDevice = string.Format(UnknownDevice, Strings.UnknownDevice);

                                        _liGenericErrors.Add(new CanErrors(CanErrors.CanErrorType.HeartbeatConsuming, childmeta.ObjectGuid, childmeta.Name, UnknownDevice));
                                    }
                                }
                            }
                        }
                    }
			}

			// check dcf baudrate vs can manager baudrate
            if (checks.bBaudrateCheck)
			{
				IParameter baudrateParam = null;
				// A DCF baudrate that is empty, unparsable or zero is ignored; any other value
				// must equal the manager's baudrate.
				if (remoteconnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CONFIGURED_BAUDRATE))
				{
					baudrateParam = remoteconnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CONFIGURED_BAUDRATE);
					if (!string.IsNullOrEmpty((baudrateParam as IDataElement).Value))
					{
						uint iDcfBaudrate = 0;
						uint.TryParse((baudrateParam as IDataElement).Value, out iDcfBaudrate);
						if (iDcfBaudrate != 0 && this._uiBaudrate != iDcfBaudrate)
						{
							_liGenericErrors.Add(new CanErrors(CanErrors.CanErrorType.DcfBaudrate, childmeta.ObjectGuid, childmeta.Name, iDcfBaudrate.ToString(), this._uiBaudrate.ToString()));
						}
					}
				}
			}

			// check nodeguarding
			{
				NodeguardingParameter NGParameter;
                // Nodeguarding counts only when guard time and life time factor are both above
                // zero. The guard time is scaled by 1000 like the heartbeat time and must be a
                // whole multiple of CycleTime, not smaller than it.
                if (checks.bTimingCheck && configManager.ReadNodeguardingParameter(childdevice, out NGParameter) &&
                    NGParameter.uiGuardTime > 0 && NGParameter.byLifeTimeFactor > 0)
                {
                    if (CycleTime != 0)
                    {
                        long uiGuardTime = NGParameter.uiGuardTime * 1000;
                        if (uiGuardTime % CycleTime != 0 || CycleTime > uiGuardTime)
                        {
                            liTimingErrors.Add(new TimingError(TimingError.TimingErrorType.Nodeguarding, childmeta.ObjectGuid, childmeta.Name, (uiGuardTime / 1000).ToString(), (CycleTime / 1000).ToString()));
                        }
                    }
                    _features.bNodeguarding = true;
                }

                // Added only after this device's consumers were checked, so later devices can find
                // it as a producer while it cannot find itself.
                _allNodeIds.AddNodeIdInfo(childData);
            }
        }

        public List<CANbusMessage> Errors
        {
            get;
            private set;
        }

        /// <summary>
        /// Collects all findings in a fixed order: node ID collisions, duplicate COB-IDs, invalid
        /// COB-IDs, the multiple-SYNC-producer entry, timing errors, generic errors and then info
        /// messages.
        /// </summary>
        private void UpdateErrorsList()
        {
	        Errors = new List<CANbusMessage>();

	        foreach (var conflictedNode in _allNodeIds.GetNodeIdCollisionErrors())
	        {
	            Errors.Add(new CANbusMessage(conflictedNode));
	        }
	        foreach (CobIdError cobIdError in DoubleCobIds.Values)
	        {
	            Errors.Add(new CANbusMessage(cobIdError));
	        }
	        foreach (CobIdError cobIdError in InvalidCobIds)
	        {
	            Errors.Add(new CANbusMessage(cobIdError));
	        }
	        foreach (DictionaryEntry de in _htMultipleConsumers)
	        {
	            Errors.Add(new CANbusMessage(de.Value as CanErrors));
	        }
	        Errors.AddRange(liTimingErrors.Select(error => new CANbusMessage(error)));
	        Errors.AddRange(_liGenericErrors.Select(error => new CANbusMessage(error)));
	        Errors.AddRange(_liInfoMessages.Select(error => new CANbusMessage(error)));
	    }

	    /// <summary>
	    /// Every message goes to the CANbus message storage. Only with bCreateLanguageModel are
	    /// messages carrying an Error also passed to BeforeCompileArgs, when it is set, with their
	    /// language-model text appended to _stError. That text accumulates across managers until
	    /// CheckData clears it.
	    /// </summary>
	    private void ShowErrors(bool bCreateLanguageModel)
		{
			StringBuilder sb = new StringBuilder();
	        Errors.ForEach(delegate(CANbusMessage msg)
	        {
	            APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, msg);
	            if (bCreateLanguageModel && msg.Error != null)
	            {
	                BeforeCompileArgs?.AddMessage(msg);
	                sb.Append(msg.Error.LanguageModel);
	            }
	        }
		    );
	        if (bCreateLanguageModel)
                _stError += sb.ToString();
	    }

        /// <summary>
        /// Returns the language-model text gathered since the last CheckData(int, Guid, bool) call.
        /// </summary>
        public string GetErrors()
        {
		    return _stError;
	    }

	    #endregion

        #region public help functions

        /// <summary>
        /// Checks the primary project's active application and updates its language model.
        /// </summary>
        public void CheckData()
		{
			CheckData(false);
		}
	    private string _stError = string.Empty;

        /// <summary>
        /// Review the CAN-Bus-Configuration, without a fast compile, use this method
        /// </summary>
        public void CheckData(bool bNoLanguageModelUpdate)
		{
			CheckData(-1, Guid.Empty, bNoLanguageModelUpdate);
		}

        /// <summary>
        /// Checks the CAN Bus Settings, provides features
        /// </summary>
        /// <param name="iProjectHandle">the Handle of the project, from which the CAN is to check</param>
        public void CheckData(int iProjectHandle, Guid Application, bool bNoLanguageModelUpdate)
		{
            // Features start with conditional compile on and collect only managers that were fully
            // checked. An exception turns conditional compile off. Either way, the result replaces
            // _features at the end, overwriting what the last CheckErrors run left there.
            var features = new CANFeatures();
            features.bConditionalCompile = true;
            try
		    {
                _stError = string.Empty;
                APEnvironment.MessageStorage.ClearMessages(CANbusMessageCategory.Instance);

                Guid applicationGuid = Application;
				// A negative handle or an empty application falls back to the primary project.
				// Without either, the method returns once the messages are cleared.
				if (iProjectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
					iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (applicationGuid == Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
					applicationGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

				if (iProjectHandle < 0 || applicationGuid == Guid.Empty)
					return;

                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
					// Skips objects hidden by an adorner or by their type, objects that are not
					// devices and devices that are not CANopen managers.
					if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)) || typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) || !typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) || !CANHelper.IsCANopenManager(mos))
						continue;

					IDeviceObject masterDevice = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, objectGuid));

					if (masterDevice.DeviceIdentification.Type != CANConstants.CANOPEN_MANAGER)
						continue;

					// Only managers whose PLC's IO application is the requested application get a
					// full check, which also feeds the language model and the features. Other
					// managers are still checked and their messages shown.
					Guid guidIoApp = DeviceObjectHelper.GetIoApplicationGuid(DeviceObjectHelper.GetPLCDevice(masterDevice));
					bool bFullCheck = applicationGuid == guidIoApp;
					CheckAndShowErrors(masterDevice, bFullCheck);
					if (bFullCheck)
					    features.Merge(this._features);
				}
				if (!bNoLanguageModelUpdate)
					APEnvironment.CANNotification.UpdateLanguageModel(iProjectHandle, applicationGuid, GetErrors());
			}
			catch
			{
                features.bConditionalCompile = false;
			}
	        _features = features;
        }

        /// <summary>
        /// Gets the unused Node ID, but does not give a hint about the local uniqueness, maybe use <see cref="GetFreeNodeIDs"/>
        /// </summary>
        public byte GetUnusedNodeId(IDeviceObject slavedevice)
	    {
	        // Runs a node-ID-only check on the device's manager, reads the device's current node
	        // ID and returns it unless it collides with another node. On a collision it returns
	        // the lowest ID from 1 to 127 that has no node entry, or 0 when all are taken. A
	        // failure leaves the value at 0, and a missing node ID parameter turns null into 0.
	        byte byDefaultVal = 0;
	        try
	        {
	            object val = null;
                TypeClass tpinner;
	            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
	            IDeviceObject masterDevice = slavedevice.GetCanOpenManagerDevice();
	            if (masterDevice != null)
	            {
	                var checks = new CheckSpecification
	                {
	                    bNodeIDCheck = true
	                };
	                CheckErrors(masterDevice, checks);
	            }
	            IConnector remoteconnector = slavedevice.GetRemoteDeviceConnector();
	            if (remoteconnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
	            {
	                converterFromIEC.GetInteger(remoteconnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value, out val, out tpinner);
	            }
	            byDefaultVal = Convert.ToByte(val);
	        }
	        catch
	        {
	        }
	        var collisions = _allNodeIds.GetNodeIdCollisions();
	        if (collisions.Count > 0 && collisions.ContainsKey(byDefaultVal))
	        {
	            for (uint newTargetID = 1; newTargetID <= 127U; newTargetID ++)
	            {
	                if (_allNodeIds.GetByNodeId(newTargetID).Count == 0) 
                        return (byte)newTargetID;
	            }
	            return 0;
	        }
	        return byDefaultVal;
	    }

		/// <summary>
		/// Runs a node-ID-only check and lists every ID from 1 to 127 that has no node entry. With
		/// nodes 1 and 3 configured, the list starts 2, 4, 5.
		/// </summary>
		public List<byte> GetFreeNodeIDs(IDeviceObject masterdevice)
		{
			List<byte> freeIds = new List<byte>();
			var checks = new CheckSpecification { bNodeIDCheck = true };
			CheckErrors(masterdevice, checks);

			for (byte i = 1; i < 128; i++)
			{
				if (_allNodeIds.GetByNodeId(i).Count == 0)
					freeIds.Add(i);
			}
			return freeIds;
		}

		/// <summary>
		/// Writes defaults into a remote device's parameter set. The device is opened for
		/// modification and the finally block commits it. Values start from built-in constants and
		/// are overridden by the manager connector's default parameters when present. bDCF skips
		/// the supervision, reset and emergency part, and ConfigVersion decides whether download
		/// flags are set.
		/// </summary>
		public void SetDefaultSettings(IMetaObject slavemeta, bool bDCF, Version ConfigVersion)
		{
			IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			IConverterToIEC2 convertorToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Minimal) as IConverterToIEC2;

			bool bOptional = false;
			bool bReset = true;
			uint iSDOTimeout = 1000;

			bool bHPS = false;
			ushort iHTime = CANConstants.CAN_HEARTBEATTIME_DEFAULT;
			bool bEMCY = true;
			bool bExpert = false;
			bool bExplicitDeactivate = false;
			SupervisingMechanism eSupervisingMechanism = SupervisingMechanism.AUTO;
			byte iHeartbeatConsumingNodeID = 0x01;
			ushort iHeartbeatConsumingTime = CANConstants.CAN_HEARTBEATTIME_DEFAULT;
			ushort iHeartbeatConsumingRatio = CANConstants.CAN_HEARTBEATRATIO_DEFAULT;

			IMetaObject METAOBJEKT = null;
			string stInnerDefaultValue;

            EDSFileHelper edsFileHelper = new EDSFileHelper(slavemeta);

			IDeviceObject slavedevice;
			IParameterSet2 paraSet;
			IStringTable stringTable;
            // A failure while opening the object goes to the catch, which releases the object
            // without saving.
            try
			{
				METAOBJEKT = APEnvironment.ObjectMgr.GetObjectToModify(slavemeta.ProjectHandle, slavemeta.ObjectGuid);
				IConnector remoteconnector = null;
				slavedevice = DeviceObjectHelper.GetDeviceObject(METAOBJEKT);
				if (slavedevice != null)
				{
					remoteconnector = slavedevice.GetRemoteDeviceConnector();
				}

				if (remoteconnector == null)
					return;
				paraSet = remoteconnector.HostParameterSet as IParameterSet2;
				stringTable = paraSet.StringTable;
			}
			catch
			{
				if (METAOBJEKT != null && METAOBJEKT.IsToModify)
					APEnvironment.ObjectMgr.SetObject(METAOBJEKT, false);
				return;
			}
			IDeviceObject CanOpenManagerDevice = slavedevice.GetCanOpenManagerDevice();

			// Bus task cycle time in milliseconds. Zero turns off the rounding of times to cycle
			// multiples below.
			long busCycleTimeMS = CANHelper.GetBusTaskCycleTime(CanOpenManagerDevice as IDeviceObject2) / 1000;

			if (CanOpenManagerDevice != null)
			{
				IConnector CanManagerConnector = CANHelper.GetCANManagerConnector(CanOpenManagerDevice);
				if (CanManagerConnector != null && CanManagerConnector.ModuleType == CANConstants.CAN_TYPE && CanManagerConnector.HostParameterSet.Count > 0)
				{
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_OPTIONAL_DEVICE_DEFAULT))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_OPTIONAL_DEVICE_DEFAULT)).Value;
						if (!string.IsNullOrEmpty(stInnerDefaultValue))
							bOptional = converterFromIEC.GetBoolean(stInnerDefaultValue);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_SDOTIMEOUT_DEFAULT))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_SDOTIMEOUT_DEFAULT)).Value;
						if (!string.IsNullOrEmpty(stInnerDefaultValue))
						{
							// An unparsable or zero timeout falls back to 1000.
							uint.TryParse(stInnerDefaultValue, out iSDOTimeout);
							if (iSDOTimeout == 0)
								iSDOTimeout = 1000;
						}
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_RESETNODE_DEFAULT))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_RESETNODE_DEFAULT)).Value;
						if (!string.IsNullOrEmpty(stInnerDefaultValue))
							bReset = converterFromIEC.GetBoolean(stInnerDefaultValue);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
							bHPS = converterFromIEC.GetBoolean(stInnerDefaultValue);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
							byte.TryParse(stInnerDefaultValue, out iHeartbeatConsumingNodeID);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
							ushort.TryParse(stInnerDefaultValue, out iHTime);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
							ushort.TryParse(stInnerDefaultValue, out iHeartbeatConsumingRatio);
					}
					// The stored number is cast straight to the mechanism enum; an unparsable
					// value gives 0.
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_PREFERRED_SUPERVISING_MECHANISM))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_PREFERRED_SUPERVISING_MECHANISM)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
						{
							byte superVal;
							byte.TryParse(stInnerDefaultValue, out superVal);
							eSupervisingMechanism = (SupervisingMechanism) superVal;
						}
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_EMCY_DEFAULT))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_EMCY_DEFAULT)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
							bEMCY = converterFromIEC.GetBoolean(stInnerDefaultValue);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_EXPERTSETTINGS_DEFAULT))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_EXPERTSETTINGS_DEFAULT)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
							bExpert = converterFromIEC.GetBoolean(stInnerDefaultValue);
					}
					if (CanManagerConnector.HostParameterSet.Contains(CANConstants.CAN_EXPLICITDEACTIVATINGPDOS_DEFAULT))
					{
						stInnerDefaultValue = ((IDataElement)CanManagerConnector.HostParameterSet.GetParameter(CANConstants.CAN_EXPLICITDEACTIVATINGPDOS_DEFAULT)).Value;
						if (stInnerDefaultValue != null && stInnerDefaultValue != "")
						{
							bExplicitDeactivate = converterFromIEC.GetBoolean(stInnerDefaultValue);
						}
					}
				}
			}
			
			try
			{
				// The SDO timeout parameter is created only when missing. It is stored multiplied
				// by 1000, so 1000 becomes 1000000, and it is excluded from download.
				if (!paraSet.Contains(CANConstants.CAN_DEVICE_SDOTIMEOUT))
				{
					// create SDO section
                    IParameterSection2 sdoSection = paraSet.GetOrCreateSection(null, "SDOs");
					if (sdoSection != null)
					{
						IStringRef strHelp = stringTable.CreateStringRef("", "", "");
						IStringRef strDec = stringTable.CreateStringRef("", "SDO_Timeout", CANConstants.CAN_PARAMETER_SDOTIMEOUT);
						IParameter defTimeout = paraSet.AddParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT, strDec, strHelp, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:UDINT", sdoSection);
						if (defTimeout != null)
						{
							defTimeout.Value = (iSDOTimeout * 1000).ToString();
							if (defTimeout is IParameter4)
								((IParameter4)defTimeout).SetDownload(false);
						}
					}
				}
				IParameter expertsettings = null;
				// The expert flag is created if missing and then always overwritten with the
				// manager's default.
				if (!paraSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
				{
					expertsettings = paraSet.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, CANConstants.CAN_PARAMETER_EXPERTSETTINGS, AccessRight.None, AccessRight.None, ChannelType.None, "std:BOOL") as IParameter4;
					if (expertsettings is IParameter4)
						((IParameter4)expertsettings).SetDownload(false);
				}
				else
				{
					expertsettings = paraSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS);
				}
				if (expertsettings != null)
				{
					expertsettings.Value = convertorToIEC.GetBoolean(bExpert);
				}


				// The optional flag is only ever set to TRUE here, never cleared.
				if (bOptional && paraSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
				{
					IParameter parameter = paraSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
					if (parameter != null && parameter.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL))
						parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value = "TRUE";
				}

				IParameter explicitdeactivate = null;
				if (!paraSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
				{
					try
					{
						IParameterSection2 canParameteSection = paraSet.GetOrCreateSection(null, "CAN-Parameter");
						if (canParameteSection != null)
						{
							IStringRef strHelp = stringTable.CreateStringRef("", "", "");
							IStringRef strDec = stringTable.CreateStringRef("", CANConstants.CAN_PARAMETER_EXPLICITDEACTIVATEPDO, "Explicit Deactivate PDOs");
							explicitdeactivate = paraSet.AddParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO, strDec, strHelp, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:BOOL", canParameteSection);
							if (explicitdeactivate is IParameter4)
								((IParameter4)explicitdeactivate).SetDownload(false);
						}
					}
					catch
					{
					}
				}
				else
				{
					explicitdeactivate = paraSet.GetParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO);
				}
				if (explicitdeactivate != null)
				{
					if (bDCF) // Support for DCF-Files based on CANopen standards is no option, the ExplicitDeactivatedPDOFlag must be set
						bExplicitDeactivate = true;
					explicitdeactivate.Value = convertorToIEC.GetBoolean(bExplicitDeactivate);
				}
				if (!bDCF)
				{
					IParameter param = null;
					SupportedFunctions supFun = CANHelper.GetSupportedFunctions(slavedevice);
					bool bAccessWriteOnEDS = false;
					AccessRight resetnodeAccess = AccessRight.ReadWrite;
					// The reset flag's current value and access right are read from the general
					// options. Without them, the flag is treated as FALSE and writable.
					param = paraSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
					if (param != null)
					{
						IDataElement6 restnode = (param as IDataElement).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE] as IDataElement6;
						if (restnode != null)
						{
							bAccessWriteOnEDS = string.Compare(restnode.Value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0;
							resetnodeAccess = restnode.GetAccessRight(false);
						}
					}
					// Set default value only if the new value, selected by user is different from the default value defined in EDS file and the defined access right allows writing and the parameter enumeration contains the sub index
					if(bAccessWriteOnEDS != bReset && ((resetnodeAccess & AccessRight.Write) == AccessRight.Write) && paraSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
					{
						param = paraSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
						if (param != null)
							(param as IDataElement).SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value = bReset.ToString().ToUpperInvariant();
					}

					// CANfix - RESET command mandatory
					// if mandatory RESET option is not enabled in the edsfile, modify this setting
					//    - The access attribute of subindex 2 of index 0x1011 is Read Only, then ElreVia shall not allow user to configure RESET command also in main Property page
					//    - but the sub parameter is not removed from the enumeration PLCOpenParam for canfix devices.
					//    - to avoid error check, if this sub index exists in edsfile, then modify the reset option to mandatory automatically
					if (paraSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
					{
						param = paraSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
						if (param != null)
						{
							byte reset_value = 0;
							byte.TryParse(param.Value, out reset_value);
							if (reset_value != 2 && edsFileHelper.EDSFile != null && edsFileHelper.EDSFile.HasObject(0x1011, 2))
							{
								param = paraSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
								if (param != null)
								{
									reset_value = 2;
									param.Value = reset_value.ToString();
								}
							}
						}
					}

					if (supFun.bEMCY && paraSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
					{
						IParameter emcyParam = paraSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
						if (emcyParam.IsWritable())
						{
							emcyParam.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = convertorToIEC.GetBoolean(bEMCY);
						}
					}
					bool bHeartbeatProducer = false;
					bool bNodeguarding = false;

					// Chooses one supervision method. AUTO picks heartbeat only when the manager
					// enables heartbeat, then nodeguarding, then heartbeat. HEARTBEAT and
					// NODEGUARDING each prefer their own method and fall back to the other. For
					// example, AUTO with heartbeat disabled on the manager and a device supporting
					// both picks nodeguarding.
					if (eSupervisingMechanism == SupervisingMechanism.AUTO)
					{
						if (bHPS && supFun.bHeartbeatProducing)
							bHeartbeatProducer = true;
						else if (supFun.bNodeguarding)
							bNodeguarding = true;
						else if (supFun.bHeartbeatProducing)
							bHeartbeatProducer = true;
					}
					else if (eSupervisingMechanism == SupervisingMechanism.HEARTBEAT)
					{
						if (supFun.bHeartbeatProducing)
							bHeartbeatProducer = true;
						else if (supFun.bNodeguarding)
							bNodeguarding = true;
					}
					else if (eSupervisingMechanism == SupervisingMechanism.NODEGUARDING)
					{
						if (supFun.bNodeguarding)
							bNodeguarding = true;
						else if (supFun.bHeartbeatProducing)
							bHeartbeatProducer = true;
					}

					if (bHeartbeatProducer)
					{
						// Producer time is the EDS default of object 0x1017 when non-zero,
						// otherwise the heartbeat time default constant. If the producer parameter
						// is missing, nodeguarding is chosen instead when supported.
						if (paraSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
						{
							if (edsFileHelper.EDSFile != null)
							{
								ushort iDefaultHeartbeatProducerTime = 0;
								if (edsFileHelper.EDSFile is ICanEdsFile8)
								{
									iDefaultHeartbeatProducerTime = (ushort)(edsFileHelper.EDSFile as ICanEdsFile8).ReadUIntValue(0x1017, -1, "0");
								}
								else
								{
									iDefaultHeartbeatProducerTime = (ushort)edsFileHelper.EDSFile.ReadIntValue(0x1017, -1, "0");
								}
								if (iDefaultHeartbeatProducerTime != 0)
								{
									iHeartbeatConsumingTime = iDefaultHeartbeatProducerTime;
								}
							}
							if (busCycleTimeMS != 0)
							{
								if ((iHeartbeatConsumingTime % busCycleTimeMS) != 0)
									iHeartbeatConsumingTime = (ushort)(((iHeartbeatConsumingTime + busCycleTimeMS / 2) / busCycleTimeMS) * busCycleTimeMS);
							}

							IParameter heartbeatParam = paraSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
							if (heartbeatParam.IsWritable())
							{
								heartbeatParam.Value = iHeartbeatConsumingTime.ToString();
							}
							// For configuration versions at or above the threshold, the parameter
							// is downloaded only when the time is non-zero.
							if (ConfigVersion >= new Version(3, 5, 1, 0))
							{
								if (heartbeatParam is IParameter4)
									(heartbeatParam as IParameter4).SetDownload(iHeartbeatConsumingTime != 0);
							}
						}
						else
							if (supFun.bNodeguarding)
							bNodeguarding = true;

						// Only the first consumer entry is filled. It gets the manager's heartbeat
						// node ID and a consumer time equal to the manager's heartbeat time scaled
						// by the ratio percentage.
						if (supFun.bHeartbeatConsuming && bHPS && !bNodeguarding)
						{
							int iConsumerIndex = 0;
							if (paraSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (iConsumerIndex * 16)))
							{
								IParameter consumerParam = paraSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (iConsumerIndex * 16));
								if (consumerParam != null && consumerParam.IsWritable())
								{
									if ((consumerParam as IDataElement).SubElements.Contains(CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID) && ((consumerParam as IDataElement).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID]).IsWritable())
										(consumerParam as IDataElement).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = iHeartbeatConsumingNodeID.ToString(); // Heartbeat Maser Node ID
									if ((consumerParam as IDataElement).SubElements.Contains(CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME))
									{
										int consumerHB = (iHTime * iHeartbeatConsumingRatio) /100;
										if (busCycleTimeMS != 0)
										{
											if ((consumerHB % busCycleTimeMS) != 0)
												consumerHB = (int)(((consumerHB + busCycleTimeMS / 2) / busCycleTimeMS) * busCycleTimeMS + busCycleTimeMS);
										}
										if (((consumerParam as IDataElement).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME]).IsWritable())
											(consumerParam as IDataElement).SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = consumerHB.ToString();
									}
								}
							}
						}
						// With heartbeat chosen, guard time and life time factor are set to zero
						// and, for newer configuration versions, excluded from download.
						if (!bNodeguarding && paraSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
						{
							param = paraSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
							{
								if (param != null)
								{
									if ((param as IDataElement).SubElements.Contains(CANConstants.CAN_NODEGUARDING_GUARDTIME) && ((param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME]).IsWritable())
										(param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = "0";
									if ((param as IDataElement).SubElements.Contains(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR) && ((param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR]).IsWritable())
										(param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = "0";
									if (ConfigVersion >= new Version(3, 5, 1, 0))
									{
										if (param is IParameter4)
											(param as IParameter4).SetDownload(false);
									}
								}
							}
						}
					}
					if (bNodeguarding)
					{
						bool bSupNodeguarding = false;
						// Nodeguarding is written only when the supported-functions parameter
						// reads TRUE, ignoring case.
						if (paraSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
						{
							param = paraSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
							if (param != null)
							{
								stInnerDefaultValue = (param as IDataElement).SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
								if (stInnerDefaultValue != null && stInnerDefaultValue != "")
									bSupNodeguarding = stInnerDefaultValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant();
							}
						}
						if (bSupNodeguarding && paraSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
						{
							param = paraSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
							if (param != null)
							{
								uint defNGTime = 0;
								uint defLTime = 0;
								// Guard time and life time factor come from EDS objects 0x100C and
								// 0x100D, with built-in defaults for zero or missing values. The
								// guard time is then rounded to the nearest bus-cycle multiple,
								// like the heartbeat time.
								if (edsFileHelper.EDSFile != null)
								{
									if (edsFileHelper.EDSFile is ICanEdsFile8)
									{
										defNGTime = (edsFileHelper.EDSFile as ICanEdsFile8).ReadUIntValue(0x100C, -1, "0");
									}
									else
									{
										defNGTime = (uint)edsFileHelper.EDSFile.ReadIntValue(0x100C, -1, "0");
									}
									if (edsFileHelper.EDSFile is ICanEdsFile8)
									{
										defLTime = (ushort)(edsFileHelper.EDSFile as ICanEdsFile8).ReadUIntValue(0x100D, -1, "0");
									}
									else
									{
										defLTime = (uint)edsFileHelper.EDSFile.ReadIntValue(0x100D, -1, "0");
									}
								}

								if (defNGTime == 0)
									defNGTime = CANConstants.CAN_NODEGUARDING_GUARDTIME_DEFAULT;
								if (defLTime == 0)
									defLTime = CANConstants.CAN_NODEGUARDING_LIFETIME_DEFAULT;

								if (busCycleTimeMS != 0)
								{
									if ((defNGTime % busCycleTimeMS) != 0)
										defNGTime = (uint)(((defNGTime + busCycleTimeMS / 2) / busCycleTimeMS) * busCycleTimeMS);
								}

								if ((param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].IsWritable())
									(param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = defNGTime.ToString();

								if ((param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].IsWritable())
									(param as IDataElement).SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = defLTime.ToString();
								// Downloaded only when both values are non-zero. The heartbeat
								// producer time is then set to zero so that only one mechanism
								// stays configured.
								if (ConfigVersion >= new Version(3, 5, 1, 0))
								{
									if (param is IParameter4)
										(param as IParameter4).SetDownload(defNGTime != 0 && defLTime != 0);
								}

								if (paraSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
								{
									param = paraSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
									if (param.IsWritable())
									{
										param.Value = "0";
									}
									if (ConfigVersion >= new Version(3, 5, 1, 0))
									{
										if (param is IParameter4)
											(param as IParameter4).SetDownload(false);
									}
								}
							}
						}
					}
				}
			}
			finally
			{
				// Commits the modification whenever the object is still open for modify, including
				// after an exception in the steps above.
				if (METAOBJEKT != null)
				{
					if (METAOBJEKT.IsToModify)
						APEnvironment.ObjectMgr.SetObject(METAOBJEKT);
				}
			}
		}

	    #endregion

		#region COBIDs

		/// <summary>
		/// Loads a remote device's TPDOs and RPDOs and registers every enabled one. A device TPDO
		/// goes to the receive table and an RPDO processed by the manager goes to the transmit
		/// table; other RPDOs are only range-checked. A clash is an earlier entry in the same
		/// table, or an entry in the other table when the ID is new. For example, a TPDO on 0x185
		/// after a manager RPDO on 0x185 yields a duplicate naming the RPDO.
		/// </summary>
		private void CheckPdos(CheckSpecification checks, IDeviceObject slaveDevice, Guid canmanagerguid, IMetaObject slaveMetaObj)
		{
			PDOManager pdoManager = new PDOManager(slaveDevice.MetaObject, true);
			List<IPDO> liTPDOs = new List<IPDO>(pdoManager.LoadPDOs(PDOType.TPDO));
			liTPDOs.AddRange(pdoManager.LoadPDOs(PDOType.RPDO));

			//Check that every TPDOs/RPDOs has no double COB-Ids.
			foreach (IPDO master_pdo in liTPDOs)
			{
				ICanIdProvider conflictedIdProvider = null;

				if (master_pdo.COBID.Enabled)
				{
					// Check: If the COB-Id is in the right range
					if (!CobIdHelper.CheckPdoCobId(master_pdo.COBID.CANID))
					{
						InvalidCobIds.Add(new CobIdError(CobIdError.CobIdErrorType.InvalidCobId, canmanagerguid, master_pdo as ICanIdProvider));
					}
					if (master_pdo.eType == PDOType.TPDO)
					{
						if (!_dtRxCanIds.ContainsKey(master_pdo.COBID.CANID))
						{
							_dtRxCanIds[master_pdo.COBID.CANID] = master_pdo as ICanIdProvider;
							if (_dtTxCanIds.ContainsKey(master_pdo.COBID.CANID))
							{
								conflictedIdProvider = _dtTxCanIds[master_pdo.COBID.CANID];
							}
						}
						else
						{
							conflictedIdProvider = _dtRxCanIds[master_pdo.COBID.CANID];
						}
					}
					else if (master_pdo.ProcessByCANopenManager)
					{
						if (!_dtTxCanIds.ContainsKey(master_pdo.COBID.CANID))
						{
							_dtTxCanIds[master_pdo.COBID.CANID] = master_pdo as ICanIdProvider;
							if (_dtRxCanIds.ContainsKey(master_pdo.COBID.CANID))
							{
								conflictedIdProvider = _dtRxCanIds[master_pdo.COBID.CANID];
							}
						}
						else
						{
							conflictedIdProvider = _dtTxCanIds[master_pdo.COBID.CANID];
						}
						// Event-time checks apply only to RPDOs processed by the manager.
						if (checks.bTimingCheck)
						{
							CheckPdoEventTime(slaveMetaObj, master_pdo);
						}
					}

					if (conflictedIdProvider != null)
					{   //write COBID Double-error - for Info Log
						if (!DoubleCobIds.ContainsKey(master_pdo.COBID.CANID))
						{
							DoubleCobIds.Add(master_pdo.COBID.CANID, new CobIdError(CobIdError.CobIdErrorType.DuplicateCobId, canmanagerguid, conflictedIdProvider));
						}
						DoubleCobIds[master_pdo.COBID.CANID].ConflictedCobIdProviders.Add(master_pdo as ICanIdProvider);
					}
					// Transmission types below 0xFD set the synchronous PDO feature; all others
					// set the asynchronous one.
					if (master_pdo.TransmissionType < 0xFD)
					{
						_features.bSyncPDOs = true;
					}
					else
					{
						_features.bAsyncPDOs = true;
					}
				}
			}
		}

		/// <summary>
		/// The event time is scaled by 1000 and must be a whole multiple of CycleTime, not smaller
		/// than it. An event time of 15 against CycleTime 10000 gives 15000 % 10000 = 5000, which
		/// is an error. A zero CycleTime skips the check.
		/// </summary>
		private void CheckPdoEventTime(IMetaObject slaveMetaObj, IPDO pdo)
		{
			if (pdo.EventTime == 0)
				return;

			uint milliseconds = pdo.EventTime;
			milliseconds *= 1000;
			if (milliseconds != 0 && CycleTime != 0)
			{
				if (milliseconds % CycleTime != 0 || CycleTime > milliseconds)
				{
					liTimingErrors.Add(new PdoEventTimingError(pdo, slaveMetaObj.ObjectGuid, CycleTime / 1000));
				}
			}
		}

        /// <summary>
        /// Union drops providers that appear in both the duplicate and the invalid lists.
        /// </summary>
        public List<ICanIdProvider> GetConflictedCanIdProviders()
        {
            IEnumerable<ICanIdProvider> duplicateCobIdError = DoubleCobIds.Values.SelectMany(conflict => conflict.ConflictedCobIdProviders);
            IEnumerable<ICanIdProvider> invalidCobIdError = InvalidCobIds.SelectMany(conflict => conflict.ConflictedCobIdProviders);
            return duplicateCobIdError.Union(invalidCobIdError).ToList();
        }

        public Dictionary<ICanIdProvider, CobIdSuggestion> GetCobIdSuggestions()
	    {
	        return GetCobIdSuggestions(GetConflictedCanIdProviders());
	    }

	    /// <summary>
	    /// Every CAN ID in either table is blocked except the IDs held by the conflicting providers
	    /// themselves, so those IDs can be handed out again.
	    /// </summary>
	    public Dictionary<ICanIdProvider, CobIdSuggestion> GetCobIdSuggestions(List<ICanIdProvider> conflicts)
        {
            HashSet<uint> prohibitedCanIds = new HashSet<uint>();
	        _dtTxCanIds.Keys.Union(_dtRxCanIds.Keys).ToList().ForEach(canId => prohibitedCanIds.Add(canId));
	        conflicts.ForEach(delegate(ICanIdProvider conflict) { prohibitedCanIds.Remove(conflict.CanId); });

	        return GetCobIdSuggestions(conflicts, prohibitedCanIds);
	    }

	    /// <summary>
	    /// Suggestions are assigned in ascending node ID order, so lower node IDs get the first
	    /// free IDs. PDOs whose COB-ID is not read-only get a searched ID. EMCY is offered 0x80
	    /// plus the node ID, SYNC 0x80 and TIME 0x100, whenever the current ID differs. Each chosen
	    /// ID is added to prohibitedCanIds, which is the caller's own set.
	    /// </summary>
	    public static Dictionary<ICanIdProvider, CobIdSuggestion> GetCobIdSuggestions(List<ICanIdProvider> conflicts, HashSet<uint> prohibitedCanIds)
		{
			Dictionary<ICanIdProvider, CobIdSuggestion> cobidsuggestions = new Dictionary<ICanIdProvider, CobIdSuggestion>();

			CANConfigurationManager configManager = new CANConfigurationManager();

            // Node IDs are read once per distinct device and then used as the sort key.
            var nodeIds = conflicts.Select(item => item.MetaObject).Distinct().Select(DeviceObjectHelper.GetDeviceObject).ToDictionary(device => device.MetaObject, device => configManager.ReadNodeID(device));
            conflicts.Sort((a, b) => nodeIds[a.MetaObject].CompareTo(nodeIds[b.MetaObject]));

            foreach (IPDO conflictPdo in conflicts.OfType<IPDO>().ToList())
			{
				CobIdSuggestion suggestion;
				if (!(conflictPdo.COBID as IPDOCOBID2).IsReadOnly && FindSuggestedCobId(conflictPdo, prohibitedCanIds, out suggestion))
				{
					cobidsuggestions.Add(conflictPdo as ICanIdProvider, suggestion);
				}
			}

			CANConfigurationManager localConfigManager = new CANConfigurationManager();
			foreach (EmcyParameters emcy in conflicts.OfType<EmcyParameters>().ToList())
			{
				// Node 5 with an EMCY ID other than 0x85 is offered 0x85 with the formula
				// $NODEID+16#80.
				uint iNodeId = localConfigManager.ReadNodeID(emcy.MetaObject.GetDeviceObject());
				if (emcy.CanId != 0x80 + iNodeId)
				{
					cobidsuggestions.Add(emcy, new CobIdSuggestion { CobId = 0x80 + iNodeId, Formula = "$NODEID+16#80" });
					prohibitedCanIds.Add(0x80 + iNodeId);
				}
			}

            // Every SYNC conflict not already on 0x80 is offered 0x80, even when several SYNC
            // providers are in the list.
            foreach (SyncParameters syncConflict in conflicts.OfType<SyncParameters>().ToList().Where(syncConflict => syncConflict.CanId != 0x80))
			{
				cobidsuggestions.Add(syncConflict, new CobIdSuggestion { CobId = 0x80, Formula = "16#80" });
				prohibitedCanIds.Add(0x80);
			}

            foreach (TimeParameters timeConflict in conflicts.OfType<TimeParameters>().ToList().Where(timeConflict => timeConflict.CanId != 0x100))
			{
				cobidsuggestions.Add(timeConflict, new CobIdSuggestion { CobId = 0x100, Formula = "16#100" });
				prohibitedCanIds.Add(0x100);
			}
			return cobidsuggestions;
		}

		/// <summary>
		/// Scans from uiStartCobId to uiLastCobId and reserves the first ID not prohibited. When
		/// the PDO's RTR flag is false, bit 30 is set in the result. The do-while always tests
		/// uiStartCobId at least once.
		/// </summary>
		private static bool FindSuggestedCobIdInRange(IPDO pdo, uint uiStartCobId, uint uiLastCobId, HashSet<uint> prohibitedCanIds, out CobIdSuggestion suggestion)
		{
			suggestion = null;
			do
			{
				if (!prohibitedCanIds.Contains(uiStartCobId))
				{
					prohibitedCanIds.Add(uiStartCobId);
					// found a free can id!
					suggestion = new CobIdSuggestion { CobId = uiStartCobId };
					if (!pdo.COBID.RTR)
						suggestion.CobId |= 1u << 30; // == 0x40000000
					suggestion.Formula = Invariant($"16#{suggestion.CobId:X}");
					return true; // suggestion found
				}
				uiStartCobId ++;
			}
			while (uiStartCobId <= uiLastCobId);

			return false;
		}

		/// <summary>
		/// Tries candidates in order. First comes the node-based ID for communication indices
		/// 0x1800-0x1803 or 0x1400-0x1403, then the range 0x681 to 0x6DF. Last come the four
		/// node-based IDs of the PDO's direction, for node IDs from 127 down to 64. It returns
		/// false without searching further if the PDO already holds its node-based ID or the
		/// formula found equals its current one. Node 5 on index 0x1801 with 0x285 free gives
		/// $NODEID+16#280.
		/// </summary>
		private static bool FindSuggestedCobId(IPDO pdo, HashSet<uint> prohibitedCanIds, out CobIdSuggestion suggestion)
		{
			suggestion = null;
			uint uiSpecialRange = 0;
			if (pdo.CommunicationIndex == 0x1800)
				uiSpecialRange = 0x180;
			else if (pdo.CommunicationIndex == 0x1801)
				uiSpecialRange = 0x280;
			else if (pdo.CommunicationIndex == 0x1802)
				uiSpecialRange = 0x380;
			else if (pdo.CommunicationIndex == 0x1803)
				uiSpecialRange = 0x480;

			if (pdo.CommunicationIndex == 0x1400)
				uiSpecialRange = 0x200;
			else if (pdo.CommunicationIndex == 0x1401)
				uiSpecialRange = 0x300;
			else if (pdo.CommunicationIndex == 0x1402)
				uiSpecialRange = 0x400;
			else if (pdo.CommunicationIndex == 0x1403)
				uiSpecialRange = 0x500;

			if (uiSpecialRange != 0)
			{
				CANConfigurationManager localConfigManager = new CANConfigurationManager();
				uint uiSpecialId = localConfigManager.ReadNodeID(DeviceObjectHelper.GetDeviceObject((pdo as ICanIdProvider).MetaObject)) + uiSpecialRange;
				if (pdo.COBID.CANID == uiSpecialId)
					return false;

				if (FindSuggestedCobIdInRange(pdo, uiSpecialId, uiSpecialId, prohibitedCanIds, out suggestion))
				{
					// The formula is rewritten relative to $NODEID instead of the fixed hex value
					// that FindSuggestedCobIdInRange produced.
					suggestion.Formula = Invariant($"$NODEID+16#{uiSpecialRange:X}");
					return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
				}
			}

            // Each successful range search reserves its ID even when false is returned because the
            // formula is unchanged.
            if (FindSuggestedCobIdInRange(pdo, 0x681, 0x6DF, prohibitedCanIds, out suggestion))
			{
				return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
			}

			// Indices above 0x15FF use the 0x180 to 0x480 bases and all others the 0x200 to 0x500
			// bases. The loop ends after node ID 0x40.
			if (pdo.CommunicationIndex > 0x15FF)
			{
				uint uiSearchNodeID = 127;
				do
				{
					uint uiStartCobId = uiSearchNodeID + 0x180;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}

					uiStartCobId = uiSearchNodeID + 0x280;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}

					uiStartCobId = uiSearchNodeID + 0x380;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}
					uiStartCobId = uiSearchNodeID + 0x480;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}
					uiSearchNodeID--;
				}
				while (uiSearchNodeID > 0x3f);
			}
			else
			{
				uint uiSearchNodeID = 127;
				do
				{
					uint uiStartCobId = uiSearchNodeID + 0x200;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
						
					}

					uiStartCobId = uiSearchNodeID + 0x300;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}

					uiStartCobId = uiSearchNodeID + 0x400;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}

					uiStartCobId = uiSearchNodeID + 0x500;
					if (FindSuggestedCobIdInRange(pdo, uiStartCobId, uiStartCobId, prohibitedCanIds, out suggestion))
					{
						return !suggestion.Formula.Equals(pdo.COBID.COBIDFormula);
					}

					uiSearchNodeID--;
				}
				while (uiSearchNodeID > 0x3f);
			}

			return false; // no suggestion found
		}
		#endregion
    }
}
