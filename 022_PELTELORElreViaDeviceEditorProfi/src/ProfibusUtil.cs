 /*
  * Runs the Profibus master checks that produce compile errors, and offers helpers to set up newly
  * plugged slaves and to propose a free station address. CheckMasterData is the main entry: it
  * resolves the master from a device or explicit connector, checks child links, collects slaves
  * through GetSlaveData, refreshes GSD references, and then reports duplicate addresses, slot and
  * TSDR timing, baud rate support and data length limits. GetSlaveData rebuilds three shared
  * tables (used addresses, duplicated addresses, and the GUID of each first duplicate), which
  * GenerateErrors and GetUnusedNodeId read afterwards, so it must run before either. Errors
  * collect in one list that CheckMasterData clears on entry and returns as is, each tagged with
  * the master GUID stored at the start of the run.
  */
 using System;
 using System.Collections;
 using System.Collections.Generic;
 
 using PELTELOR.ElreVia.Controls;
 using PELTELOR.ElreVia.Core.Objects;
 using PELTELOR.ElreVia.Core.Messages;
 using PELTELOR.ElreVia.DeviceObject;
 using PELTELOR.ElreVia.DeviceEditor;
 using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
 using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
 namespace PELTELOR.ElreVia.DeviceEditorProfibus
 {
     public class ProfibusUtil
     {		 
        /// <summary>
        /// One list reused across runs; a list returned by CheckMasterData is emptied again by the
        /// next call.
        /// </summary>
        private readonly List<CompileError> compileErrors = new List<CompileError>();
        /// <summary>
        /// Maps each duplicated station address to a comma-separated list of the names of all
        /// devices found at it.
        /// </summary>
        private Hashtable _htDoubledID = new Hashtable();
        /// <summary>
        /// Maps each used address to the name of the first device found at it, including the
        /// master's own FDL address.
        /// </summary>
        private Hashtable _htNodes = new Hashtable();
        // Maps duplicate station address → slave GUID for error-to-node linkage
        private Dictionary<int, Guid> _duplicateStationAddrGuids = new Dictionary<int, Guid>();
        /// <summary>
        /// Stored by CheckMasterData and written into every CompileError by AddError as its owner.
        /// </summary>
        private Guid masterGuid = Guid.Empty;
        /// <summary>
        /// Supplies the GSD file for a device; CheckMasterData refreshes it with the collected
        /// slaves before the checks look files up.
        /// </summary>
        private readonly GsdFileBuffer _gsdBuffer;
 
        internal ProfibusUtil(GsdFileBuffer gsdBuffer)
        {
            _gsdBuffer = gsdBuffer;
        }
 
 		/// <summary>
		/// Initialise a new and pluged slave with the shipping values
		/// </summary>
		/// <param name="slaveDevice"></param>
		internal void InitSlave(IDeviceObject slaveDevice, int nNewAddress, uint defaultWatchdogTime, bool prmStructure, bool needAdjustPrmStructure)
		{
            // smo is taken for modification and must always be handed back in finally; changed
            // turns true only after every step succeeded, which tells SetObject whether to keep
            // the edits.
            IMetaObject smo = null;
            bool changed = false;
			try			
			{
                smo = APEnvironment.ObjectMgr.GetObjectToModify(slaveDevice.MetaObject);

				IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.CreateInfo(smo.Object);

				// A watchdog time of 0 leaves the slave parameters untouched; otherwise each DP
				// slave connector that carries SlavePrmData gets the new time.
				if(defaultWatchdogTime > 0)
				{
					IConnector[] connectors = slaveInfo.FindConnectors(ModuleTypeIds.DpSlave);
					
					foreach(IConnector con in connectors)
					{
                        if(con.HostParameterSet.GetParameter(SlaveParams.SlavePrmData.Id) == null)
                            continue;

                        SlaveConfigModel scm = new SlaveConfigModel();
                        scm.LoadData(con);
						scm.WatchdogTime = defaultWatchdogTime;

                        // Only byte 2 of the parameter image is touched, and images shorter than 3
                        // bytes are left alone; e.g. 0x04 becomes 0x0C when prmStructure is true
                        // and 0x0C becomes 0x04 when it is false.
                        if(needAdjustPrmStructure)
                        {
                            byte[] prmdata = scm.DataImage;
                            if(prmdata.Length >= 3)
                            {
                                if(prmStructure)
                                {
                                    prmdata[2] |= 8; // 0b1000
                                }
                                else
                                {
                                    prmdata[2] &= 247; // !0b1000
                                }
                            }
                        }

                        scm.SaveData(con);
					}
				}

				// Address 0 keeps the current station address; any other value is written as a
				// decimal string to every connector that has a StationAddress parameter.
				if(nNewAddress != 0)
				{
					foreach(IConnector con in ((IDeviceObject)smo.Object).Connectors)
					{
						if(con.HostParameterSet.Contains(SlaveParams.StationAddress.Id))
						{
							IParameter stationAddress = con.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
							if(stationAddress != null)
								stationAddress.Value = nNewAddress.ToString();
						}
					}
				}

				// Reached only when the parameter updates above did not throw, so a failed setup
				// is not marked as initialised.
				DeviceInitStatus.MarkInitialized(smo);
                changed = true;
			}

			catch{}
            finally
            {
                if (smo != null)
                    APEnvironment.ObjectMgr.SetObject(smo, changed, null);
            }
		}

        /// <summary>
        /// Check whether this connector has a connection to another device with the specified guid.
        /// </summary>
        private bool IsConnectorToParent(IConnector connector, Guid guidParent)
        {
            // Scans every adapter's module list; a connector with no adapters or no modules yields
            // false.
            foreach(IAdapter adapter in connector.Adapters)
            {
                foreach(Guid guid in adapter.Modules)
                {
                    if(guid == guidParent)
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the slave devices under the master and, as a side effect, rebuilds the address
        /// tables from scratch, so their contents always reflect the last master scanned.
        /// </summary>
        private List<IDeviceObject> GetSlaveData(IDeviceObject masterdevice, bool sorted)
		{
            // Cleared first so that entries from a previously scanned master cannot turn into
            // false duplicates.
            _htDoubledID.Clear();
            _htNodes.Clear();
            _duplicateStationAddrGuids.Clear();
            List<IDeviceObject> result = new List<IDeviceObject>();
            // initialize Hashtable with nodes directly at Master device to avoid doubled nodes e.g. Master at adr 2 and Slave 2.1 at adr. 2
            foreach(IConnector connector in masterdevice.Connectors)
            {
                // Only module type 32 connectors that are parents, or children with a plugged slot
                // module, add the master's own address.
                if(connector.ModuleType == 32)
                {
                    // Master integrated in PLC: IConnector - Host_Parameters[0]: MasterParameterSet
                    // PC-Master:                IConnector - Host_Parameters[0]: MasterParameterSet und Master_Pno V2.*
                    if( connector.ConnectorRole == ConnectorRole.Parent ||
                        (connector.ConnectorRole == ConnectorRole.Child && CheckChildConnectorUsed(connector)))
                    {
                        if(connector.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id))
                        {
                            IParameter masterparams = connector.HostParameterSet.GetParameter(MasterParams.MasterPrmSet.Id);
                            if(masterparams != null)
                            {
                                if(masterparams.SubElements.Contains(MasterPrmComponents.fdlAdd.Name))
                                {
                                    IDataElement fdlAdd = masterparams.SubElements[MasterPrmComponents.fdlAdd.Name];
                                    if(fdlAdd != null)
                                    {
                                        // The address is masked to its low 8 bits, e.g. a raw
                                        // value of 258 is recorded as address 2.
                                        int nodeaddr = ((int)(ParameterUtil.GetNumeric(fdlAdd.Value))) & 0xff;
                                        _htNodes.Add(nodeaddr, masterdevice.MetaObject.Name);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Guid[] slaveGuids;
            if (sorted)
            {
                // With Continuous-Mode, GetUnusedNodeId isn't working, because
                // sorting the SubObjectGuids doesn't work as the Deviceobjects
                // don't exist at this time
                slaveGuids = GetOrderedSubGuids(masterdevice);
            }
            else
            {
                // Without ordering the stored sub object order is used, which may differ from the
                // order shown to the user.
                slaveGuids = masterdevice.MetaObject.SubObjectGuids;
            }
            foreach (Guid slaveGuid in slaveGuids)
			{
				IMetaObject slaveObj = null;
				slaveObj = APEnvironment.ObjectMgr.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, slaveGuid);
                if ((slaveObj != null) && ((slaveObj.Object as IDeviceObject) != null))
                {
                    IDeviceObject device = (slaveObj.Object as IDeviceObject);
                    // Only children whose device type is 33 are checked for addresses and added to
                    // the result.
                    if (device.DeviceIdentification.Type == 33)
                    {
                        foreach (IConnector con in device.Connectors)
                        {
                            if (con.HostParameterSet.Contains(SlaveParams.StationAddress.Id))
                            {
                                IParameter stationAddress  = con.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
                                if(stationAddress != null)
                                {
                                    int iStationAddress = (int)ParameterUtil.GetNumeric(stationAddress.Value);
                                    // The first device at an address owns it; each later one
                                    // starts or extends a duplicate entry. Example: master at 2
                                    // and slaves A then B at 2 give "Master, A, B" for address 2
                                    // and record A's GUID.
                                    if(!_htNodes.Contains(iStationAddress))
                                    {
                                        _htNodes.Add(iStationAddress, slaveObj.Name);
                                    }
                                    else
                                    {
                                        if(!_htDoubledID.ContainsKey(iStationAddress))
                                        {
                                            // Seeding the entry with the first owner's name makes
                                            // the owner appear in the message, not only the later
                                            // devices.
                                            _htDoubledID.Add(iStationAddress, _htNodes[iStationAddress]);
                                        }
                                        // Store slave GUID for first duplicate occurrence
                                        if(!_duplicateStationAddrGuids.ContainsKey(iStationAddress))
                                        {
                                            _duplicateStationAddrGuids[iStationAddress] = slaveGuid;
                                        }
                                        _htDoubledID[iStationAddress] = _htDoubledID[iStationAddress]?.ToString() + ", " + slaveObj.Name;
                                    }
                                }
                            }
                            // It has already been checked in IDeviceEditorUpdateView.OnEditorUpdate()
                            // that only slaves with an IParameter for a connector are "plugged" into a module.
                            // So here we need only check for the existance of an IParameter for a connector.
                            if (con.HostParameterSet.Contains(SlaveParams.SlavePrmData.Id))
                            {
                                result.Add(device);
                            }
                        }
                    }
                }
			}
            return result;
		}

        /// <summary>
        /// True as soon as any slot adapter has a first module GUID that is not empty; other
        /// adapter kinds are ignored.
        /// </summary>
        internal static bool CheckChildConnectorUsed(IConnector con)
        {
            foreach(IAdapter adapter in con.Adapters)
            {
                if( adapter is ISlotAdapter &&
                    adapter.Modules.Length > 0 &&
                    adapter.Modules[0] != Guid.Empty)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Places each child GUID at the index reported by GetChildIndex, e.g. children [g1, g2]
        /// with indexes 1 and 0 come back as [g2, g1]; devices without ordering return the stored
        /// array.
        /// </summary>
        internal static Guid[] GetOrderedSubGuids(IDeviceObject device)
        {
            Guid[] ids = device.MetaObject.SubObjectGuids;
            Guid[] result = new Guid[ids.Length];
            IOrderedSubObjects oso = device as IOrderedSubObjects;
            if (oso != null)
                foreach (Guid id in ids)
                {
                    int idx = oso.GetChildIndex(id);
                    result[idx] = id;
                }
            else
                return ids;

            return result;
        }

        /// <summary>
        /// Returns false at the first device or explicit connector child whose index is -1, adding
        /// exactly one error linked to that child; other child kinds are skipped, and devices
        /// without ordering always pass.
        /// </summary>
        internal bool CheckSlaveLinks(IDeviceObject device)
        {
            Guid[] ids = device.MetaObject.SubObjectGuids;
            IOrderedSubObjects oso = device as IOrderedSubObjects;
            if (oso != null)
                foreach (Guid id in ids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, id);

                    if ((typeof(IDeviceObject)).IsAssignableFrom(mos.ObjectType)
                     || (typeof(IExplicitConnector)).IsAssignableFrom(mos.ObjectType))
                    {
                        if (oso.GetChildIndex(id) == -1)
                        {
                            AddError(id, "Broken link to parent device, please re-attach(copy and paste)");
                            return false;
                        }
                    }
                }

            return true;
        }

		/// <summary>
		/// Rescans the slave's master without sorting, then returns the lowest address from 1 to
		/// 255 not yet in use, but only when a duplicate exists; with no duplicates, or with every
		/// address taken, it returns 0. Example: slaves at 2, 3 and 3 give 1.
		/// </summary>
		internal byte GetUnusedNodeId(IDeviceObject slavedevice)
		{
			try
			{
				IDeviceObject masterdevice = ProfibusHelper.GetMaster(slavedevice);
				if(masterdevice != null)
				{
					GetSlaveData(masterdevice, false);
				}
			}
				catch{}
			
			if(_htDoubledID.Count > 0)
			{
				for(int i = 1; i <= 255; i++)
				{
					if(!_htNodes.ContainsKey(i))
					{
						return (byte)i;
					}
				}
			}
			return 0;
		}


        internal List<CompileError> CheckMasterData(int nProjectHandle, Guid deviceGuid)
        {
            // Stored before any check runs so every error added during this run carries this
            // master as owner.
            this.masterGuid = deviceGuid;
            this.compileErrors.Clear();

            IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.CreateInfo(nProjectHandle, deviceGuid);

            IConnector[] connectors = masterInfo.FindConnectors(ModuleTypeIds.DpMaster);
            foreach (IConnector masterConnector in connectors)
            {
                masterConnector.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id);
            }

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
            {
                IDeviceObject masterDevice = (IDeviceObject)mo.Object;
                // A master device object and a type 32 explicit connector below go through the
                // same sequence of steps.
                if (masterDevice != null && masterDevice.DeviceIdentification.Type == 32)
                {
                    // Ordering is only requested when all child links resolve to an index, so
                    // GetOrderedSubGuids never gets an index of -1.
                    bool orderSlaves = CheckSlaveLinks(masterDevice);
                    List<IDeviceObject> slaveDevices = GetSlaveData(masterDevice, orderSlaves);

                    // Must run before GenerateErrors and the timing and length checks, because
                    // they look up each slave's GSD file in the buffer.
                    _gsdBuffer.UpdateGsdReferences(slaveDevices);

                    // Reads the duplicate tables just filled by GetSlaveData, so it has to follow
                    // that call.
                    GenerateErrors();

                    CheckMasterTSL(masterDevice, slaveDevices);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                        CheckIOLimits(masterDevice, slaveDevices);
                }
            }

            if (mo.Object is IExplicitConnector)
            {
                IExplicitConnector explConn = mo.Object as IExplicitConnector;
                if (explConn != null)
                {
                    if(explConn.ModuleType == 32)
                    {
                        IDeviceObject masterDevice = explConn.GetDeviceObject();
                        bool orderSlaves = CheckSlaveLinks(masterDevice);
                        List<IDeviceObject> slaveDevices = GetSlaveData(masterDevice, orderSlaves);

                        _gsdBuffer.UpdateGsdReferences(slaveDevices);

                        GenerateErrors();
                        
                        CheckMasterTSL(masterDevice, slaveDevices);
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                            CheckIOLimits(masterDevice, slaveDevices);
                    }
                }
            }
            return this.compileErrors;
        }

        private void CheckMasterTSL(IDeviceObject master, List<IDeviceObject> slaves)
        { 
            // Without a connector carrying the master parameter set no timing check runs at all.
            if (FindMasterConnector(master) != null)
            {
                // Values that cannot be found stay 0, so a master lacking both max TSDR and slot
                // time gives 0 >= 0 and is reported.
                uint maxTsdr = 0u;
                IDataElement max_tsdr = FindParameterComponent(master, MasterParams.MasterPrmSet.Id, MasterPrmComponents.maxTsdr.Name);
                if (max_tsdr != null)
                {
                    maxTsdr = (uint)ParameterUtil.GetNumeric(max_tsdr.Value);
                }

                uint tSL = 0u;
                IDataElement tsl = FindParameterComponent(master, MasterParams.MasterPrmSet.Id, MasterPrmComponents.tSlot.Name);
                if (tsl != null)
                {
                    tSL = (uint)ParameterUtil.GetNumeric(tsl.Value);
                }

                if (maxTsdr >= tSL)
                {
                    Guid id = master.MetaObject.ObjectGuid;
                    AddError(id, Strings.ErrorMasterMaxTSDR_gt_TSL);
                }

                uint baudrateValue = 0u;
                IDataElement baudrate_obj = FindParameterComponent(master, MasterParams.MasterPrmSet.Id, MasterPrmComponents.baudrate.Name);
                if (baudrate_obj != null)
                {
                    baudrateValue = (uint)ParameterUtil.GetNumeric(baudrate_obj.Value);
                }

                // The raw baud rate value is mapped through BaudrateData into the BaudrateType
                // that GSD files list as supported.
                BaudrateType baudrate = GsdDefaultsUtility.ConvertBaudrateData((BaudrateData)Enum.ToObject(typeof(BaudrateData), baudrateValue));

                // Each slave gets at most one message: the baud rate check comes first, then min
                // TSDR against slot time, then the GSD max TSDR against the master's max TSDR.
                // Example: slot time 100, min TSDR 11, GSD max TSDR 150 and master max TSDR 60
                // report the last case.
                foreach (IDeviceObject slaveDevice in slaves)
                {
                    String message = String.Empty;                    
                    // test baudrate
                    GsdFile gsdFile = _gsdBuffer.GetGsdReference(slaveDevice);
                    // A slave without a GSD file skips the baud rate check and goes straight to
                    // the TSDR checks.
                    if (gsdFile != null && !gsdFile.SupportedBaudrates.Contains(baudrate))
                    {
                        message = String.Format(Strings.ErrorBaudrateNotSupported, slaveDevice.MetaObject.Name, ((Int32)baudrate).ToString());
                    }
                    else
                    {
                        IDataElement min_tsdr = FindParameterComponent(slaveDevice, SlaveParams.SlavePrmData.Id, SlavePrmDataComponents.minTsdr.Name);
                        if (min_tsdr != null)
                        {
                            UInt32 minTsdr = (UInt32)ParameterUtil.GetNumeric(min_tsdr.Value);
                            if (minTsdr > tSL)
                            {
                                message = String.Format(Strings.ErrorSlaveMinTSDR, minTsdr, slaveDevice.MetaObject.Name, tSL);
                            }
                            else
                            {
                                Int32 maxTsdr_GSD = 0;
                                if (gsdFile != null)
                                {
                                    maxTsdr_GSD = gsdFile.GetMaxTsdr(baudrate);
                                }
                                // A GSD max TSDR of 0, also the value used when no GSD file is
                                // present, skips this comparison.
                                if (maxTsdr_GSD > 0 && maxTsdr_GSD > (Int64)maxTsdr) 
                                {
                                    message = String.Format(Strings.ErrorSlaveMaxTSDR, maxTsdr_GSD, slaveDevice.MetaObject.Name, maxTsdr);                                    
                                }
                            }
                        }
                    }
                    if (message != String.Empty)
                    {
                        Guid id = slaveDevice.MetaObject.ObjectGuid;
                        AddError(id, message);
                    }
                }
            }
        }

        private void AddError(Guid objectGuid, String message)
        {
            // Each entry has Error severity, the current master as owner, and the affected
            // object's GUID for linking in the error list.
            compileErrors.Add(new CompileError(masterGuid, message, Severity.Error, objectGuid, 0));
        }

        private void CheckIOLimits(IDeviceObject master, List<IDeviceObject> slaves)
        {
            // Clears earlier GSD warnings first so warnings from a previous run do not remain once
            // the slave has been changed.
            APEnvironment.MessageStorage.ClearMessages(GsdFileMessageCategory.Instance);

            if (FindMasterConnector(master) != null)
            {
                // test resources
                Boolean masterMaxInputLenGiven = false, masterMaxOutputLenGiven = false, masterMaxTotalLenGiven = false;
                UInt16 masterMaxInputLen = 0, masterMaxOutputLen = 0, masterMaxTotalLen = 0;

                GsdFile gsd = _gsdBuffer.GetGsdReference(master);
                if (gsd != null)
                {
                    // Each limit is paired with a presence flag, because a missing keyword reads
                    // as 0 and would otherwise fail every slave.
                    masterMaxInputLenGiven = gsd.HasProperty("max_master_input_len");
                    masterMaxOutputLenGiven = gsd.HasProperty("max_master_output_len");
                    masterMaxTotalLenGiven = gsd.HasProperty("max_master_data_len");
                    masterMaxInputLen = Convert.ToUInt16(gsd.GetProperty("max_master_input_len", 0));
                    masterMaxOutputLen = Convert.ToUInt16(gsd.GetProperty("max_master_output_len", 0));
                    masterMaxTotalLen = Convert.ToUInt16(gsd.GetProperty("max_master_data_len", 0));
                }

                foreach (IDeviceObject slaveDevice in slaves)
                {
                    Boolean maxInputLenGiven = false, maxOutputLenGiven = false, maxTotalLenGiven = false;
                    UInt16 maxInputLen = 0, maxOutputLen = 0, maxTotalLen = 0;
                    // 237 is used as the user parameter data limit when the slave has no GSD file
                    // or no such keyword.
                    UInt16 maxUserPrmDataLen = 237;

                    GsdFile gsdFile = _gsdBuffer.GetGsdReference(slaveDevice);
                    if (gsdFile != null)
                    {
                        maxInputLenGiven = gsdFile.HasProperty("max_input_len");
                        maxOutputLenGiven = gsdFile.HasProperty("max_output_len");
                        maxTotalLenGiven = gsdFile.HasProperty("max_data_len");
                        maxInputLen = Convert.ToUInt16(gsdFile.GetProperty("max_input_len", 0));
                        maxOutputLen = Convert.ToUInt16(gsdFile.GetProperty("max_output_len", 0));
                        maxTotalLen = Convert.ToUInt16(gsdFile.GetProperty("max_data_len", 0));
                        maxUserPrmDataLen = Convert.ToUInt16(gsdFile.GetProperty("max_user_prm_data_len", 237));
                    }

                    ProfibusData profiData = new ProfibusData();
                    SlaveConfig config = profiData.LoadSlaveConfig(APEnvironment.DeviceMgr.CreateInfo(slaveDevice), true);

                    // user prm data status3
                    Boolean needAdjustPrmBit = false;
                    // A status3 mismatch is only added as a warning message, not as a compile
                    // error.
                    if (ProfibusConfigController.CheckAdjustPrmStructureBit(config, out needAdjustPrmBit))
                    {
                        GsdFileMessage gsdMessage = new GsdFileMessage("DPV1 Status3 Bit-Nr. 3 shall be set to " + needAdjustPrmBit.ToString() + " !", Severity.Warning, config.guid);
                        APEnvironment.MessageStorage.AddMessage(GsdFileMessageCategory.Instance, gsdMessage);
                    }

                    // data lengths
                    UInt32 totalInput = 0, totalOutput = 0;
                    foreach (ModuleDevice module in config.modules)
                    {
                        // Module sizes are divided by 8 with truncation and summed, e.g. module
                        // input sizes 12 and 16 give 1 + 2 = 3.
                        totalInput += module.module.inputSize / 8;
                        totalOutput += module.module.outputSize / 8;
                    }

                    // Parameter data length adds the slave's user parameter data and each module's
                    // user and F parameters; configuration length sums each module's ioConfig.
                    Int32 prmDataLen = 0;
                    if (config.slavePrmData.userPrmData != null)
                        prmDataLen += config.slavePrmData.userPrmData.Length;

                    Int32 totalCfgDataLen = 0;
                    foreach (ModuleDevice module in config.modules)
                    {
                        if (module.module.userParam != null)
                            prmDataLen += module.module.userParam.Length;
                        if (module.module.fParam != null)
                            prmDataLen += module.module.fParam.Length;
                        if (module.module.ioConfig != null)
                            totalCfgDataLen += module.module.ioConfig.Length;
                    }

                    Guid id = slaveDevice.MetaObject.ObjectGuid;

                    if (prmDataLen > maxUserPrmDataLen)
                    {
                        String text =
                        String.Format(
                        Strings.ErrorMaxUsrPrmData,
                        slaveDevice.MetaObject.Name,
                        prmDataLen,
                        maxUserPrmDataLen);

                        this.AddError(id, text);
                    }

                    // These 244 limits apply to every slave, whether or not its GSD file gives its
                    // own limits.
                    if (totalCfgDataLen > 244)
                    {
                        String text = String.Format(
                            Strings.ErrorMaxCfgData,
                            slaveDevice.MetaObject.Name,
                            totalCfgDataLen);

                        this.AddError(id, text);
                    }

                    if (totalInput > 244)
                    {
                        String text = String.Format(
                            Strings.ErrorMaxInputs,
                            slaveDevice.MetaObject.Name,
                            totalInput);

                        this.AddError(id, text);
                    }

                    if (totalOutput > 244)
                    {
                        String text = String.Format(
                            Strings.ErrorMaxOutputs,
                            slaveDevice.MetaObject.Name,
                            totalOutput);

                        this.AddError(id, text);
                    }

                    // check slave GSD inputs / outputs
                    if (maxInputLenGiven && totalInput > maxInputLen)
                    {
                        String text = String.Format(
                            Strings.ErrorSlaveMaxInputs,
                            slaveDevice.MetaObject.Name,
                            totalInput,
                            maxInputLen);

                        this.AddError(id, text);
                    }

                    if (maxOutputLenGiven && totalOutput > maxOutputLen)
                    {
                        String text = String.Format(
                            Strings.ErrorSlaveMaxOutputs,
                            slaveDevice.MetaObject.Name,
                            totalOutput,
                            maxOutputLen);

                        this.AddError(id, text);
                    }

                    if (maxTotalLenGiven)
                    {
                        // Inputs and outputs are summed, e.g. 100 + 100 = 200, which fails a
                        // max_data_len of 180.
                        UInt32 totalLen = totalInput + totalOutput;
                        if (totalLen > maxTotalLen)
                        {
                            String text = String.Format(
                                Strings.ErrorSlaveDataLen,
                                slaveDevice.MetaObject.Name,
                                totalLen,
                                maxTotalLen);

                            this.AddError(id, text);
                        }
                    }

                    // check master GSD inputs / outputs
                    if (masterMaxInputLenGiven && totalInput > masterMaxInputLen)
                    {
                        String text = String.Format(
                            Strings.ErrorMasterMaxInputs,
                            slaveDevice.MetaObject.Name,
                            totalInput,
                            masterMaxInputLen);

                        this.AddError(id, text);
                    }

                    if (masterMaxOutputLenGiven && totalOutput > masterMaxOutputLen)
                    {
                        String text = String.Format(
                            Strings.ErrorMasterMaxOutputs,
                            slaveDevice.MetaObject.Name,
                            totalOutput,
                            masterMaxOutputLen);

                        this.AddError(id, text);
                    }

                    if (masterMaxTotalLenGiven)
                    {
                        UInt32 totalLen = totalInput + totalOutput;
                        if (totalLen > masterMaxTotalLen)
                        {
                            String text = String.Format(
                                Strings.ErrorMasterDataLen,
                                slaveDevice.MetaObject.Name,
                                totalLen,
                                masterMaxTotalLen);

                            this.AddError(id, text);
                        }
                    }
                }
            }
        }

        private IConnector FindMasterConnector(IDeviceObject device)
        {
            // Returns the first connector carrying the master parameter set, or null when none has
            // it.
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet.Contains(MasterParams.MasterPrmSet.Id))
                {
                    return connector;
                }
            }
            return null;
        }

        private IConnector FindSlaveConnector(IDeviceObject device)
        {
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet.Contains(SlaveParams.SlavePrmSet.Id))
                {
                    return connector;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the connectors that carry the requested parameter. When no connector has it,
        /// null is returned and the caller then uses the value 0.
        /// </summary>
        private IDataElement FindParameterComponent(IDeviceObject device, long paramID, String componentName)
        {
            // Connectors are searched in order and the first one whose parameter has the named sub
            // element wins; a connector with the parameter but without the sub element does not
            // stop the search.
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet.Contains(paramID))
                {
                    IParameter parameter = connector.HostParameterSet.GetParameter(paramID);
                    if (parameter != null && parameter.SubElements.Contains(componentName))
                    {
                        return parameter.SubElements[componentName];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when the device has no GSD file in the buffer.
        /// </summary>
        internal int GetMaxTSDR(IDeviceObject device, BaudrateType baudrate)
        {
            GsdFile gsdFile = _gsdBuffer.GetGsdReference(device);
            if (gsdFile != null)
            {
                return gsdFile.GetMaxTsdr(baudrate);
            }
            return 0;
        }

		/// <summary>
		/// Adds one error per duplicated address, e.g. address 2 with "Master, A, B" becomes the
		/// formatted address text plus " : Master, A, B", linked to A's GUID.
		/// </summary>
		private void GenerateErrors()
		{
			// Fill the ErrorList Tree
			if (_htDoubledID.Count > 0)
			{
				string sErrorText;
				foreach(DictionaryEntry entry in _htDoubledID)
				{
					try
					{
						sErrorText = string.Format(
							Strings.Error_Double_Address,
							(int)entry.Key);

						sErrorText += " : " + entry.Value?.ToString();
						
						// Try to get slave GUID for this duplicate station address
                        // Use Guid.Empty if no GUID is available (fallback)
                        Guid slaveGuid;
                        if (_duplicateStationAddrGuids.TryGetValue((int)entry.Key, out slaveGuid))
                        {
                            AddError(slaveGuid, sErrorText);
                        }
                        else
                        {
                            // No GUID available - still save the error with empty GUID
                            AddError(Guid.Empty, sErrorText);
                        }
					}
					catch{}
				}
			}		

			
		}


    }
}
