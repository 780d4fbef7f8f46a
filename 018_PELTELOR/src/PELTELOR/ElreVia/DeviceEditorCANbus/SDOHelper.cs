using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.OnlineConfigurationInterface;
using PELTELOR.ElreVia.Redundancy;
using System.Linq;
using ELREVIA.Public.Server.CanOpenManager;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// One instance works on one device. The public load, save, erase and generate entry points
    /// look up the configuration version themselves, so callers do not need to know which storage
    /// layout the device uses.
    /// </summary>
    public sealed class SDOHelper : IDisposable
    {
        /// <summary>
        /// Tolerance for comparing REAL values against EDS defaults in ConvertTo03050100 and
        /// CreateAllSDOs. Two floats count as equal when their absolute difference is below 1e-7.
        /// </summary>
        private const Double _dEpsilon = 1e-7d;

        /// <summary>
        /// Source of the EDS object dictionary; it may arrive null from a constructor.
        /// CreateGeneralParams then builds one from device.MetaObject and stores it here, so later
        /// calls on the same instance reuse it.
        /// </summary>
        private EDSFileHelper _helper;

        /// <summary>
        /// Device whose remote connector holds the SDO parameters. Init sets it, and the load,
        /// save, erase and generate paths resolve the connector from it on each call instead of
        /// caching the connector.
        /// </summary>
        public IDeviceObject device
        {
            get;
            set;
        }

        /// <summary>
        /// Removes each given entry from SDOList with List.Remove, which removes only the first
        /// equal element; entries that are not in the list are ignored. The change reaches the
        /// device configuration only after a later SaveSDOToConfig.
        /// </summary>
        public void RemoveSdos(List<ODObject> sdos)
        {
            foreach (ODObject item in sdos)
            {
                SDOList.Remove(item);
            }
        }

        /// <summary>
        /// Working list shared by all methods. Load and generate methods assign a new list object,
        /// so a reference a caller took earlier stops reflecting SDOList after those calls. Jump
        /// lines refer to 1-based positions in this list.
        /// </summary>
        public List<ODObject> SDOList { get; set; } = new List<ODObject>();

        /// <summary>
        /// Download flag applied to saved SDO parameters. It starts true, and
        /// UpdateDownloadSDOVariable recomputes it before each save; it becomes false when the
        /// general options mark the device as not to be initialized.
        /// </summary>
        private bool _bDownloadSDOs = true;

        /// <summary>
        /// Constructor that loads the SDO configuration of the device
        /// </summary>
        /// <param name="device">The device object</param>
        /// <param name="edsHelper">The EDS file helper of the device</param>
        public SDOHelper(IDeviceObject device, EDSFileHelper edsHelper) : this(device, true, edsHelper)
        {
        }

        /// <summary>
        /// When bLoadSDOConfig is true this loads with implicit entries excluded and no consistency
        /// check. When it is false, SDOList stays empty until a load or generate call.
        /// </summary>
        public SDOHelper(IDeviceObject device, bool bLoadSDOConfig, EDSFileHelper edsHelper)
        {
            _helper = edsHelper;
            Init(device, bLoadSDOConfig, false);
        }

        /// <summary>
        /// bIncludeImplicitSDOs keeps entries flagged as implicit in the loaded list and leaves
        /// stored jump lines as they are. Without it those entries are dropped and jump lines are
        /// renumbered to fit the shorter list.
        /// </summary>
        public SDOHelper(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs, EDSFileHelper edsHelper)
        {
            _helper = edsHelper;
            Init(device, bLoadSDOConfig, bIncludeImplicitSDOs);
        }

        public SDOHelper(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs, bool bCheckConsistence, EDSFileHelper edsHelper)
        {
            _helper = edsHelper;
            Init(device, bLoadSDOConfig, bIncludeImplicitSDOs, bCheckConsistence);
        }

        /// <summary>
        /// Defaults bCheckConsistence to false.
        /// </summary>
        public void Init(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs)
        {
            Init(device, bLoadSDOConfig, bIncludeImplicitSDOs, false);
        }

        /// <summary>
        /// Rebinds the helper to a device. Without loading, SDOList keeps whatever it held before,
        /// including entries that belong to a previous device.
        /// </summary>
        public void Init(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs, bool bCheckConsistence)
        {
            this.device = device;

            if (bLoadSDOConfig)
            {
                LoadSDOFromConfig(bIncludeImplicitSDOs, bCheckConsistence);
            }
        }

        /// <summary>
        /// Only empties SDOList; the EDS helper and device reference stay set.
        /// </summary>
        public void Dispose()
        {
            SDOList.Clear();
        }

        /// <summary>
        /// Returns the CreateAll entries of SDOList whose saved value differs from the value
        /// GetCreateAllSDOList derives from the EDS, matched by index and subindex. With no EDS
        /// helper or dictionary the result is empty. Entries absent from the EDS, entries of other
        /// SDO types and entries whose value cannot be read are left out.
        /// </summary>
        public List<ODObject> GetChangedCreateAllSdoList()
        {
            List<ODObject> list = new List<ODObject>();
            // GetCreateAllSDOList returns an empty list for a null dictionary, so calling it
            // before the null check below does not throw.
            ObjectDictionary oD = _helper?.CreateObjectDirectory();

            List<ODObject> embeddedList = GetCreateAllSDOList(oD);

            if (oD == null)
            {
                return list;
            }

            foreach (ODObject sdo in SDOList)
            {
                // Any exception while reading either value skips that entry without a message, so
                // an unreadable value never marks an entry as changed.
                try
                {
                    if (sdo.eSDOType == SDOType.CreateAllSDO)
                    {
                        ODObject embedded = embeddedList.Find(
                            delegate (ODObject sdo2)
                            {
                                return sdo2.uiIndex == sdo.uiIndex && sdo2.usSubIndex == sdo.usSubIndex;
                            });

                        if (embedded != null)
                        {
                            Boolean changed = false;

                            // The signedness of the saved entry selects an Int32 or UInt32
                            // comparison of element 0 of each value. For example, a saved 16#10
                            // against an EDS value of 16#0A counts as changed, and equal values
                            // are not reported.
                            if (sdo.IsSignedType)
                            {
                                Int32 saved = sdo.GetIntValue(0);
                                Int32 def = embedded.GetIntValue(0);
                                changed = saved != def;
                            }
                            else
                            {
                                UInt32 saved = sdo.GetUintValue(0);
                                UInt32 def = embedded.GetUintValue(0);
                                changed = saved != def;
                            }

                            if (changed)
                            {
                                list.Add(sdo);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return list;
        }

        public void EraseSDOs(Boolean bOnlyUserSDOs, System.Version ConfigVersion)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return;
            }
            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(device);
            }
            if (ConfigVersion < new System.Version(3, 5, 1, 0))
            {
                EraseSDOs03050000(bOnlyUserSDOs);
            }
            else
            {
                EraseSDOs03050100(bOnlyUserSDOs);
            }
        }

        /// <remarks>
        /// Call SaveSDOToConfig afterwards to write the currently loaded SDO list (can include changes) to the device 
        /// </remarks>
        public void LoadSDOFromConfig(Boolean bIncludeImplicitSDOs, Boolean bCheckConsistency)
        {
            // Passing no version makes the private overload read it from the device. The loaded
            // list replaces SDOList, dropping any unsaved edits.
            LoadSDOFromConfig(bIncludeImplicitSDOs, bCheckConsistency, null);
        }

        /// <summary>
        /// Replaces SDOList with the entries read in the layout that matches ConfigVersion;
        /// bCheckConsistency is used only by the older layout. With no connector SDOList is left
        /// unchanged.
        /// </summary>
        private void LoadSDOFromConfig(Boolean bIncludeImplicitSDOs, Boolean bCheckConsistency, System.Version ConfigVersion)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return;
            }
            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(device);
            }
            if (ConfigVersion < new System.Version(3, 5, 1, 0))
            {
                SDOList = LoadSDOFromConfig03050000(bIncludeImplicitSDOs, bCheckConsistency);
            }
            else
            {
                SDOList = LoadSDOFromConfig03050100(bIncludeImplicitSDOs);
            }
        }

        /// <summary>
        /// Appends the writes that configure one PDO, in a fixed order: invalidate the COB-ID, set
        /// the transmission type, inhibit time and event timer, zero the mapping count, write each
        /// mapping entry, set the mapping count, then write the valid COB-ID. Read-only parts are
        /// skipped. Example: PDO 0x1800 with COB-ID 16#181 and two mappings yields 0x1800:1 =
        /// 16#80000181, then 0x1A00:0 = 0, 0x1A00:1, 0x1A00:2, 0x1A00:0 = 2, and finally 0x1800:1 =
        /// 16#181.
        /// </summary>
        private void BuildPDOMapping(bool explicitDeactivatePdos, ImplicitSDOFactory factory, PDO pdo, ref List<ODObject> lSDOList)
        {
            // Requests hexadecimal, typed IEC literals for every value this method writes into the
            // entries.
            IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(hexadecimalValues: true, typed: true, displayMode: DisplayMode.CurrentInputDisplayMode);
            bool needExplicitDisablePDO = true;
            // The invalidating write is skipped only when explicit deactivation is off and the EDS
            // default COB-ID already has bit 31 set. For example, an EDS default of 16#80000200
            // skips it, while 16#200 keeps it.
            if (!explicitDeactivatePdos && !string.IsNullOrEmpty(pdo.stEDSCOBIDDefault) && (COBID.CobIdHelper.CalcCobId(pdo.stEDSCOBIDDefault) & 0x80000000) != 0)
            {
                needExplicitDisablePDO = false;
            }
            // A read-only COB-ID can be neither invalidated nor re-enabled, so both COB-ID writes
            // in this method depend on IsCOBIDReadonly.
            if (needExplicitDisablePDO && !pdo.IsCOBIDReadonly)
            {
                ODObject disableSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex, 1);
                disableSdo.uiBitSize = 32u;
                disableSdo.sName = "Disable PDO";
                // OR-ing 2147483648u (bit 31) marks the COB-ID invalid, e.g. 16#181 becomes
                // 16#80000181.
                disableSdo.sValue = converterToIEC.GetInteger(pdo.pdodata.uiCobID | 2147483648u, TypeClass.UDInt);
                lSDOList.Add(disableSdo);
            }
            // A disabled PDO stops here. It keeps only the invalidating write above, if that write
            // was made, and gets no parameter or mapping writes.
            if (!pdo.Enabled)
            {
                return;
            }
            if (!pdo.IsTransmissionTypeReadonly)
            {
                ODObject transmissionTypeSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex, 2);
                transmissionTypeSdo.uiBitSize = 8u;
                transmissionTypeSdo.sName = "Set transmission type";
                transmissionTypeSdo.sValue = converterToIEC.GetInteger(pdo.pdodata.usTransmissionType, TypeClass.USInt);
                lSDOList.Add(transmissionTypeSdo);
            }
            // The inhibit time and event timer are written only when the PDO data reports the
            // object as available and it is not read-only. The event timer uses sub-index 5, and
            // sub-index 4 is never written.
            if (pdo.pdodata.bPDOInhibitTimeAvailable && !pdo.IsInhibitTimeReadonly)
            {
                ODObject inhibitTimeSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex, 3);
                inhibitTimeSdo.uiBitSize = 16u;
                inhibitTimeSdo.sName = "Set inhibit time";
                inhibitTimeSdo.sValue = converterToIEC.GetInteger(pdo.pdodata.uiInhibitTime, TypeClass.UInt);
                lSDOList.Add(inhibitTimeSdo);
            }
            if (pdo.pdodata.bPDOEventTimerAvailable && !pdo.IsEventTimeReadonly)
            {
                ODObject eventTimeSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex, 5);
                eventTimeSdo.uiBitSize = 16u;
                eventTimeSdo.sName = "Set event time";
                eventTimeSdo.sValue = converterToIEC.GetInteger(pdo.pdodata.uiEventTimer, TypeClass.UInt);
                lSDOList.Add(eventTimeSdo);
            }

            // The mapping count at sub-index 0 is zeroed before the entries are written and set to
            // their number afterwards, so the entries change while the mapping holds no active
            // entries.
            if (!pdo.IsPDOMappingReadonly)
            {
                // The mapping index is the communication index plus 512 (0x200), e.g. 0x1400
                // becomes 0x1600 and 0x1800 becomes 0x1A00.
                ODObject mappingSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex + 512u, 0);
                mappingSdo.uiBitSize = 8u;
                mappingSdo.sName = "Clear pdo mapping";
                mappingSdo.sValue = "16#0";
                lSDOList.Add(mappingSdo);

                // Entries go to sub-indices 1..n in pdomapping order, with n =
                // uiNumberOfPdoMapping. With 0 mappings, only the two sub-index 0 writes are made.
                for (int j = 0; j < pdo.uiNumberOfPdoMapping; j++)
                {
                    PDOMapping pDOMapping = pdo.pdomapping[j];
                    mappingSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex + 512u, (ushort)(j + 1));
                    mappingSdo.uiBitSize = 32u;
                    mappingSdo.sName = "Set Mapping";
                    mappingSdo.sValue = converterToIEC.GetInteger(pDOMapping.ODMappingEntry, TypeClass.UDInt);
                    lSDOList.Add(mappingSdo);
                }

                mappingSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex + 512u, 0);
                mappingSdo.uiBitSize = 8u;
                mappingSdo.sName = "Set number of mappings";
                mappingSdo.sValue = converterToIEC.GetInteger(pdo.uiNumberOfPdoMapping, TypeClass.USInt);
                lSDOList.Add(mappingSdo);
            }
            // AND-ing 2147483647u clears bit 31 and makes the COB-ID valid again, e.g. 16#80000181
            // becomes 16#181. This write comes last, so the PDO becomes valid only after all its
            // other writes.
            if (!pdo.IsCOBIDReadonly)
            {
                ODObject enableSdo = factory.CreateImplicitSDO(pdo.uiPDOIndex, 1);
                enableSdo.uiBitSize = 32u;
                enableSdo.sName = "Set and enable COB-ID";
                enableSdo.sValue = converterToIEC.GetInteger(pdo.pdodata.uiCobID & 2147483647u, TypeClass.UDInt);
                lSDOList.Add(enableSdo);
            }
        }

        /// <summary>
        /// Creates the general parameters (NMT,
        /// EMCY, SYNC, HEARTBEAT, SDO-Channels) 
        /// </summary>
        private void CreateGeneralParams(ImplicitSDOFactory factory, ref List<ODObject> lSDOList)
        {
            // A device without a remote connector gets no general entries. Each section below adds
            // entries only for a feature the supported-functions parameter reports and whose
            // settings parameter exists; SYNC is the exception, since it also runs when the EDS
            // has 0x1005.
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            ObjectDictionary oD = null;

            if (con == null)
            {
                return;
            }

            // Builds the EDS helper lazily from the device's meta object when none was passed in.
            // If that fails, the helper stays null and generation continues without an object
            // dictionary, which relaxes the EDS checks below.
            try
            {
                if (_helper == null && device != null)
                {
                    _helper = new EDSFileHelper(device.MetaObject);
                }
            }
            catch
            {
            }

            if (_helper != null)
            {
                oD = _helper.CreateObjectDirectory();
            }

            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(hexadecimalValues: true, typed: true, displayMode: DisplayMode.CurrentInputDisplayMode);

            // Device supports
            bool bSuppNodeguarding = false;
            bool bSuppEmcy = false;
            bool bSuppSync = false;
            bool bSuppHeartbeatProduce = false;
            bool bSuppHeartbeatConsume = false;
            bool bSuppTimestamp = false;

            TypeClass eType;
            String sValue;
            Object obj;

            // Each supported-function sub-element counts as enabled only when its text equals
            // TRUE, ignoring case. Null, empty or any other text leaves the flag false.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
            {
                IParameter reqTypes = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                if (reqTypes != null)
                {
                    // Load supported features
                    sValue = reqTypes.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
                    if (sValue != null && sValue != "")
                    {
                        if (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant())
                            bSuppNodeguarding = true;
                    }
                    sValue = reqTypes.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value;
                    if (sValue != null && sValue != "")
                    {
                        if (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant())
                            bSuppEmcy = true;
                    }
                    sValue = reqTypes.SubElements[CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED].Value;
                    if (sValue != null && sValue != "")
                    {
                        if (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant())
                            bSuppSync = true;
                    }
                    sValue = reqTypes.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value;
                    if (sValue != null && sValue != "")
                    {
                        if (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant())
                            bSuppHeartbeatProduce = true;
                    }
                    sValue = reqTypes.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value;
                    if (sValue != null && sValue != "")
                    {
                        if (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant())
                            bSuppHeartbeatConsume = true;
                    }
                    sValue = reqTypes.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value;
                    if (sValue != null && sValue != "")
                    {
                        if (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant())
                            bSuppTimestamp = true;
                    }
                }
            }

            // Number of additional SDO channels. It stays 0, and the SDO channel section at the
            // end is skipped, unless both the length and the configuration parameters exist.
            Int32 iNumberofSDOChannels = 0;
            if ((con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH)) && (con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG)))
            {
                IParameter reqSDOConfigTypes = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                if (reqSDOConfigTypes != null)
                {
                    converterFromIEC.GetInteger(reqSDOConfigTypes.Value, out obj, out eType);
                    iNumberofSDOChannels = Convert.ToInt32(obj);
                }
            }

            // A device that does not report SYNC support still gets SYNC entries when its EDS
            // defines 0x1005. In that case the device is treated as a SYNC consumer and its SYNC
            // parameters are not written back.
            bool commCycleIndPresent = false;
            if (oD != null)
            {
                commCycleIndPresent = (oD.GetObject(0x1005, 0x00) != null);
            }

            if (bSuppSync || commCycleIndPresent)
            {
                Boolean bSuppress1006h = false;
                ODObject oSyncInd;
                IDeviceObject canOpenManagerDevice = CANHelper.GetCanOpenManagerDevice(device);
                bool bHasErrors = false;
                SyncParameters p;
                SyncParameters pActual;

                try
                {
                    // pActual holds the CANopen manager's SYNC settings; if they cannot be read,
                    // an error is reported and no SYNC entries are made. If the device's own SYNC
                    // parameters cannot be read, the manager's values are used with the device as
                    // consumer, but only when 0x1005 is in the EDS. Otherwise bHasErrors
                    // suppresses all SYNC entries without a message.
                    if (CANConfigurationManager.Instance.ReadSyncParameter(canOpenManagerDevice, out pActual))
                    {
                        if (!CANConfigurationManager.Instance.ReadSyncParameter(device, out p))
                        {
                            if (commCycleIndPresent)
                            {
                                p.eSyncType = SyncType.SYNC_CONSUMING;
                                p.uiSyncCOBID = pActual.uiSyncCOBID;
                                p.uiSyncCycleTime = pActual.uiSyncCycleTime;
                                p.uiWindowLength = pActual.uiWindowLength;
                            }
                            else
                            {
                                bHasErrors = true;
                            }
                        }
                        if (!bHasErrors)
                        {
                            try
                            {
                                if (con.HostParameterSet.Contains(CANConstants.CAN_SUPPRESS1006H))
                                {
                                    IParameter rSuppress1006h = con.HostParameterSet.GetParameter(CANConstants.CAN_SUPPRESS1006H);
                                    // If reading the suppression flag throws, the flag stays false
                                    // and the 0x1006 write stays enabled.
                                    bSuppress1006h = converterFromIEC.GetBoolean(rSuppress1006h.Value);
                                }
                            }
                            catch
                            {
                            }

                            uint uiSyncCOBID = 0;
                            uint uiCOBID = 0;

                            // Bit 31 of the generated value is copied from the EDS default of
                            // 0x1005; without an EDS entry it stays clear.
                            oSyncInd = oD?.GetObject(0x1005, 0x00);
                            if (oSyncInd != null)
                            {
                                uiSyncCOBID = COBID.CobIdHelper.CalcCobId(oSyncInd.sValue);
                            }

                            // bit  VALUE
                            // 31   FALSE indicates that SYNC Message Generation is disabled
                            // 30   TRUE implies that the device can Generate SYNC Messages
                            // 29   FALSE is reserved for 11-bit Identifier use
                            // 29   TRUE  is reserved for 29-bit Identifier use
                            // 28-0 SYNC COB-ID
                            uiCOBID |= uiSyncCOBID & 0x80000000;
                            // Trace: EDS default 16#80, manager SYNC active with COB-ID 16#80,
                            // device producing and SYNC supported gives 16#80 OR 16#40000000 =
                            // 16#40000080. If the manager's SYNC is disabled, the identifier falls
                            // back to 16#80, and the cycle time and window length below become 0.
                            if (pActual.eSyncType != SyncType.DISABLED)
                            {
                                uiCOBID |= pActual.uiSyncCOBID & 0x1FFFFFFF;
                            }
                            else
                            {
                                uiCOBID |= 0x00000080;
                            }
                            if (bSuppSync)
                            {
                                if (p.eSyncType == SyncType.SYNC_PRODUCING)
                                {
                                    uiCOBID |= 0x40000000;
                                }
                            }
                            // The computed COB-ID, cycle time and window length replace the
                            // device's SYNC values. They are stored back only when the device
                            // object is open for modification and reports SYNC support.
                            p.uiSyncCOBID = uiCOBID;

                            if (pActual.eSyncType != SyncType.DISABLED)
                            {
                                p.uiSyncCycleTime = pActual.uiSyncCycleTime;
                            }
                            else
                            {
                                p.uiSyncCycleTime = 0;
                            }

                            if (pActual.eSyncType != SyncType.DISABLED)
                            {
                                p.uiWindowLength = pActual.uiWindowLength;
                            }
                            else
                            {
                                p.uiWindowLength = 0;
                            }

                            if (device.MetaObject.IsToModify && bSuppSync)
                            {
                                CANConfigurationManager.Instance.SetSyncParameter(device, p);
                            }

                            // Within this branch 0x1005 is written every time. 0x1006 is skipped
                            // when suppression is set or the EDS lacks it. 0x1007 needs an EDS
                            // entry, or, when no dictionary exists, the window-length parameter.
                            ODObject oDSync = factory.CreateImplicitSDO(0x1005, 0x00);
                            oDSync.uiBitSize = 32;
                            oDSync.sName = "Set COB-ID sync";
                            oDSync.sValue = converterToIEC.GetInteger(uiCOBID, TypeClass.UDInt);
                            lSDOList.Add(oDSync);

                            if (!bSuppress1006h)
                            {
                                // Without a dictionary the cycle period is written anyway, because
                                // its presence cannot be checked.
                                if (oD?.GetObject(0x1006, 0x00) != null || oD == null)
                                {
                                    oDSync = factory.CreateImplicitSDO(0x1006, 0x00);
                                    oDSync.uiBitSize = 32;
                                    oDSync.sName = "Set communication cycle period";
                                    oDSync.sValue = converterToIEC.GetInteger(p.uiSyncCycleTime, TypeClass.UDInt);
                                    lSDOList.Add(oDSync);
                                }
                            }

                            if (oD?.GetObject(0x1007, 0x00) != null ||
                                (oD == null && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH)))
                            {
                                oDSync = factory.CreateImplicitSDO(0x1007, 0x00);
                                oDSync.uiBitSize = 32;
                                oDSync.sName = "Set synchronous window length";
                                oDSync.sValue = converterToIEC.GetInteger(p.uiWindowLength, TypeClass.UDInt);
                                lSDOList.Add(oDSync);
                            }
                        }
                    }
                    else
                    {
                        // A failed manager read and any exception while building SYNC entries both
                        // report the same error. Entries already added before an exception stay in
                        // the list.
                        APEnvironment.MessageService.Error(Strings.ErrorReadingParams, MessageKeys.ErrorReadingParams, null);
                    }
                }
                catch
                {
                    APEnvironment.MessageService.Error(Strings.ErrorReadingParams, MessageKeys.ErrorReadingParams, null);
                }
            }

            // Time Synchronisation
            // ------------------------------------------------------------------------
            if (bSuppTimestamp && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                try
                {
                    Boolean bTimestampProducing = false;
                    Boolean bTimestampConsuming = false;
                    // 16#100 is the TIME COB-ID used when the producing COB-ID sub-element is
                    // missing.
                    UInt32 uiTimestampObjId = 0x100;

                    IParameter reqTimestampObject = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);

                    if (reqTimestampObject.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE))
                        bTimestampProducing = converterFromIEC.GetBoolean(reqTimestampObject.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value);

                    if (reqTimestampObject.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE))
                        bTimestampConsuming = converterFromIEC.GetBoolean(reqTimestampObject.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value);

                    if (reqTimestampObject.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID))
                    {
                        converterFromIEC.GetInteger(reqTimestampObject.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value, out obj, out eType);
                        uiTimestampObjId = Convert.ToUInt32(obj);
                    }
                    // The first write keeps only bits 0-28, which clears both role bits and leaves
                    // TIME disabled; e.g. 16#100 stays 16#100.
                    UInt32 uiValue = uiTimestampObjId & 0x1FFFFFFF;
                    ODObject oDTime = factory.CreateImplicitSDO(0x1012, 0x00);
                    oDTime.uiBitSize = 32;
                    oDTime.sName = "Disable TIME";
                    oDTime.sValue = converterToIEC.GetInteger(uiValue, TypeClass.UDInt);
                    lSDOList.Add(oDTime);

                    // The enabling write follows only when exactly one role is selected. Producing
                    // sets bit 30 (16#40000100 with the default ID) and consuming sets bit 31
                    // (16#80000100). If both or neither role is set, only the disabling write
                    // remains.
                    if ((bTimestampProducing || bTimestampConsuming) && !(bTimestampProducing && bTimestampConsuming))
                    {
                        // Enable TIME as Producer or Consumer
                        if (bTimestampProducing)
                        {
                            uiValue |= 0x40000000;
                        }
                        else
                        {
                            uiValue |= 0x80000000;
                        }

                        oDTime = factory.CreateImplicitSDO(0x1012, 0x00);
                        oDTime.uiBitSize = 32;
                        oDTime.sName = "Enable TIME " + (bTimestampProducing ? "Producing" : "Consuming");
                        oDTime.sValue = converterToIEC.GetInteger(uiValue, TypeClass.UDInt);

                        lSDOList.Add(oDTime);
                    }
                }
                catch
                {
                }
            }

            // Guarding and Life Guarding
            // ------------------------------------------------------------------------
            if (bSuppNodeguarding && (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING)))
            {
                IParameter nodeguarding = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                if (nodeguarding != null)
                {
                    try
                    {
                        // Guard time and life time factor are independent: each is written when
                        // its sub-element is non-empty, as a 16-bit and an 8-bit entry. A
                        // conversion failure, such as a life time factor above 65535, skips the
                        // rest of this section.
                        sValue = nodeguarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out obj, out eType);
                            ODObject oDNodeguard = factory.CreateImplicitSDO(0x100C, 0x00);
                            oDNodeguard.uiBitSize = 16;
                            oDNodeguard.sName = "Set Guardtime";
                            oDNodeguard.sValue = converterToIEC.GetInteger(Convert.ToUInt32(obj), TypeClass.UDInt);
                            lSDOList.Add(oDNodeguard);
                        }
                        sValue = nodeguarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out obj, out eType);
                            ODObject oDLifetime = factory.CreateImplicitSDO(0x100D, 0x00);
                            oDLifetime.uiBitSize = 8;
                            oDLifetime.sName = "Set Lifetime";
                            oDLifetime.sValue = converterToIEC.GetInteger(Convert.ToUInt16(obj), TypeClass.UDInt);
                            lSDOList.Add(oDLifetime);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // EMCY
            // ------------------------------------------------------------------------
            if (bSuppEmcy && (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY)))
            {
                IParameter emergency = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                if (emergency != null)
                {
                    // EMCY entries are generated only when the EMCY parameter is user-writable.
                    // Its enable sub-element then overrides the supported flag for the rest of
                    // this section.
                    if (emergency.GetAccessRight(false) == AccessRight.ReadWrite)
                    {
                        try
                        {
                            sValue = emergency.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                            if (sValue != null && sValue != "")
                            {
                                bSuppEmcy = (sValue.ToUpperInvariant() == Boolean.TrueString.ToUpperInvariant());
                            }
                            sValue = emergency.SubElements[CANConstants.CAN_EMERGENCY_EMCYCOBID].Value;
                            if (sValue != null && sValue != "")
                            {
                                converterFromIEC.GetInteger(sValue, out obj, out eType);
                                uint uiEmcyCOBID = Convert.ToUInt32(obj);
                                ODObject oDEmergency;
                                // With EMCY enabled, the COB-ID is written twice, first with bit
                                // 31 set and then with it cleared; e.g. 16#85 yields 16#80000085
                                // and then 16#85. With EMCY disabled, only one write of
                                // 16#80000085 is made.
                                if (bSuppEmcy)
                                {
                                    oDEmergency = factory.CreateImplicitSDO(0x1014, 0x00);
                                    oDEmergency.uiBitSize = 32;
                                    oDEmergency.sName = "Disable Emcy CobID";
                                    oDEmergency.sValue = converterToIEC.GetInteger(uiEmcyCOBID | 0x80000000, TypeClass.UDInt);
                                    lSDOList.Add(oDEmergency);
                                    uiEmcyCOBID &= 0x7FFFFFFF;
                                }
                                else
                                {
                                    uiEmcyCOBID |= 0x80000000;
                                }
                                oDEmergency = factory.CreateImplicitSDO(0x1014, 0x00);
                                oDEmergency.uiBitSize = 32;
                                oDEmergency.sName = "Set Emcy CobID";
                                oDEmergency.sValue = converterToIEC.GetInteger(uiEmcyCOBID, TypeClass.UDInt);
                                lSDOList.Add(oDEmergency);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Consumed heartbeat
            // ------------------------------------------------------------------------
            Int32 i;
            // Consumer parameters sit 16 IDs apart starting at CAN_DEVICE_HEARTBEATCONSUMER1. The
            // loop stops at the first missing one, and the i-th consumer goes to 0x1016 sub-index
            // i + 1.
            for (i = 0; bSuppHeartbeatConsume && (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (i * 16))); i++)
            {
                IParameter heartbeatconsumer = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (i * 16));
                if (heartbeatconsumer != null)
                {
                    try
                    {
                        sValue = heartbeatconsumer.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;
                        UInt32 uiNodeID = 0;
                        UInt32 uiHeartbeatTime = 0;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out obj, out eType);
                            uiNodeID = Convert.ToUInt32(obj);
                        }
                        sValue = heartbeatconsumer.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out obj, out eType);
                            uiHeartbeatTime = Convert.ToUInt32(obj);
                        }
                        ODObject oDHeartbeatConsumer = factory.CreateImplicitSDO(0x1016, (UInt16)(i + 1));
                        oDHeartbeatConsumer.uiBitSize = 32;
                        oDHeartbeatConsumer.sName = "Set Heartbeat Consumer";
                        // The node ID goes into bits 16-31 and the time into bits 0-15, each
                        // truncated to 16 bits; e.g. node 5 with 1000 gives (5 << 16) | 1000 =
                        // 16#503E8. A zero node or a zero time writes 0, which leaves that
                        // consumer slot unused.
                        if (uiNodeID != 0 && uiHeartbeatTime != 0)
                        {
                            oDHeartbeatConsumer.sValue = converterToIEC.GetInteger(((uiNodeID & 0xFFFF) << 16) | (uiHeartbeatTime & 0xFFFF), TypeClass.UDInt);
                        }
                        else
                        {
                            oDHeartbeatConsumer.sValue = "0";
                        }
                        lSDOList.Add(oDHeartbeatConsumer);
                    }
                    catch
                    {
                    }
                }
            }

            // Producing heartbeat
            // ------------------------------------------------------------------------
            if (bSuppHeartbeatProduce && (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME)))
            {
                // The producer time is written to 0x1017 as a 16-bit entry. Convert.ToUInt16
                // throws for values above 65535, and the catch then drops the entry.
                sValue = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME).Value;
                if (sValue != null && sValue != "")
                {
                    try
                    {
                        converterFromIEC.GetInteger(sValue, out obj, out eType);
                        ODObject oDHeartbeatProducer = factory.CreateImplicitSDO(0x1017, 0x00);
                        oDHeartbeatProducer.uiBitSize = 16;
                        oDHeartbeatProducer.sName = "Set Heartbeat Producer";
                        oDHeartbeatProducer.sValue = converterToIEC.GetInteger(Convert.ToUInt16(obj), TypeClass.UDInt);
                        lSDOList.Add(oDHeartbeatProducer);
                    }
                    catch
                    {
                    }
                }
            }
            // SDO Channels
            // ------------------------------------------------------------------------
            if (iNumberofSDOChannels > 0)
            {
                IParameter reqSDOconfig = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                if (reqSDOconfig != null)
                {
                    // The configuration string is converted to iNumberofSDOChannels bytes, one per
                    // additional channel. A zero byte leaves that channel unconfigured.
                    Byte[] baSDOConfig = ConvertHelper.ConvertStringToArray(reqSDOconfig.Value, iNumberofSDOChannels);
                    if (baSDOConfig != null)
                    {
                        for (i = 0; i < baSDOConfig.Length; i++)
                        {
                            Byte bSDOValue = baSDOConfig[i];
                            if (bSDOValue != 0)
                            {
                                // Channel i uses index 0x1201 + i and is named channel i + 2. Each
                                // COB-ID is first written with bit 31 set and then without it. For
                                // example, byte 16#05 at i = 0 gives 0x1201:1 = 16#80000605 then
                                // 16#605, and 0x1201:2 = 16#80000585 then 16#585. Convert.ToString
                                // with base 16 produces lowercase digits after the 16# prefix.
                                ODObject oDSDOChannel = factory.CreateImplicitSDO((uint)(0x1201 + i), 1);
                                oDSDOChannel.uiBitSize = 32;
                                oDSDOChannel.sName = "Disable Client->Server COBID for SDO Channel " + (i + 2);
                                oDSDOChannel.sValue = "16#" + Convert.ToString(unchecked((Int32)0x80000600 + bSDOValue), 16);
                                lSDOList.Add(oDSDOChannel);

                                oDSDOChannel = factory.CreateImplicitSDO((uint)(0x1201 + i), 1);
                                oDSDOChannel.uiBitSize = 32;
                                oDSDOChannel.sName = "Enable Client->Server COBID for SDO Channel " + (i + 2);
                                oDSDOChannel.sValue = "16#" + Convert.ToString(0x600 + bSDOValue, 16);
                                lSDOList.Add(oDSDOChannel);

                                oDSDOChannel = factory.CreateImplicitSDO((uint)(0x1201 + i), 2);
                                oDSDOChannel.uiBitSize = 32;
                                oDSDOChannel.sName = "Disable Server->Client COBID for SDO Channel " + (i + 2);
                                oDSDOChannel.sValue = "16#" + Convert.ToString(unchecked((Int32)0x80000580 + bSDOValue), 16);
                                lSDOList.Add(oDSDOChannel);
                                oDSDOChannel = factory.CreateImplicitSDO((uint)(0x1201 + i), 2);
                                oDSDOChannel.uiBitSize = 32;
                                oDSDOChannel.sName = "Enable Server->Client COBID for SDO Channel " + (i + 2);
                                oDSDOChannel.sValue = "16#" + Convert.ToString(0x580 + bSDOValue, 16);
                                lSDOList.Add(oDSDOChannel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends configuration writes for the active transmit PDOs first, then the receive PDOs;
        /// each side is read from the device configuration by its own PDOHelper. An exception skips
        /// the rest of that PDO's writes but not other PDOs, and writes it already appended stay.
        /// </summary>
        private void CreateMappingParams(ImplicitSDOFactory factory, ref List<ODObject> lSDOList)
        {
            Int32 iActNoOfTPDO;
            List<PDO> lTPDO;

            Int32 iActNoOfRPDO;
            List<PDO> lRPDO;

            // Decided once and applied to every PDO, transmit and receive alike.
            Boolean explicitDeactivatePdos = ShouldDeactivatePdosExplicitly();

            // Transmit PDOs
            // ------------------------------------------------------------------------        
            PDOHelper pdohelper = new PDOHelper(true, device, _helper);
            pdohelper.LoadPDOFromConfig();

            // Only the first GetActNumberOfPDO entries of the parameter list are processed.
            iActNoOfTPDO = pdohelper.GetActNumberOfPDO;
            lTPDO = pdohelper.GetPDOParameter;

            // Receive PDOs
            // ------------------------------------------------------------------------
            PDOHelper pdohelperRX = new PDOHelper(false, device, _helper);
            pdohelperRX.LoadPDOFromConfig();

            iActNoOfRPDO = pdohelperRX.GetActNumberOfPDO;
            lRPDO = pdohelperRX.GetPDOParameter;

            for (int i = 0; i < iActNoOfTPDO; i++)
            {
                try
                {
                    PDO pdo = lTPDO[i];
                    BuildPDOMapping(explicitDeactivatePdos, factory, pdo, ref lSDOList);
                }
                catch
                {
                }
            }
            for (int i = 0; i < iActNoOfRPDO; i++)
            {
                try
                {
                    PDO pdo = lRPDO[i];
                    BuildPDOMapping(explicitDeactivatePdos, factory, pdo, ref lSDOList);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Decides whether every PDO gets an invalidating write even when its EDS default is
        /// already invalid. If the general parameters read, reset-node off gives true, and
        /// reset-node on gives true when the reset-node subindex value exceeds 2 (3 yes, 2 no).
        /// Otherwise the explicit-deactivate connector parameter decides. Any exception, including
        /// one from a missing connector, yields true.
        /// </summary>
        private bool ShouldDeactivatePdosExplicitly()
        {
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            bool explicitDeactivatePdos = false;
            try
            {
                GeneralParameters genPar;
                IConnector con = CANHelper.GetRemoteDeviceConnector(device);
                if (CANConfigurationManager.Instance.ReadGeneralParameters(device, out genPar))
                {
                    if (genPar.bResetNode)
                    {
                        IParameter reg1029h4 = con.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
                        if (reg1029h4 != null)
                        {
                            object value;
                            TypeClass eType;
                            converterFromIEC.GetInteger(reg1029h4.Value, out value, out eType);
                            if (Convert.ToInt32(value) > 2) { explicitDeactivatePdos = true; }
                        }
                    }
                    else
                    {
                        explicitDeactivatePdos = true;
                    }
                }
                if (!explicitDeactivatePdos && con.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    explicitDeactivatePdos = converterFromIEC.GetBoolean(con.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO).Value);
                }
            }
            catch
            {
                explicitDeactivatePdos = true;
            }
            return explicitDeactivatePdos;
        }

        /// <summary>
        /// Creates all SRDO entries
        /// </summary>
        private void CreateSafetySRDOs(ImplicitSDOFactory factory, ref List<ODObject> lSDOList)
        {
            // A device without a safety connector gets no safety entries. Otherwise the safety
            // event generator's entries are appended to the end of the list passed in, after
            // whatever the caller added before.
            IConnector safetyConnector = CANHelper.GetSafetyRemoteDeviceConnector(device);

            if (safetyConnector == null)
            {
                return;
            }

            lSDOList.AddRange(CANopenSafetyEvents.GenerateSDOs(factory, safetyConnector));
        }

        public void SaveSDOToConfig()
        {
            SaveSDOToConfig(null);
        }

        /// <summary>
        /// Writes SDOList in the layout of ConfigVersion. The conversion helpers pass an explicit
        /// target version, so the device's current version is not read then. Without a connector
        /// nothing is written.
        /// </summary>
        private void SaveSDOToConfig(System.Version ConfigVersion)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return;
            }
            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(device);
            }
            if (ConfigVersion < new System.Version(3, 5, 1, 0))
            {
                SaveSDOToConfig03050000();
            }
            else
            {
                SaveSDOToConfig03050100();
            }
        }

        public void GenerateAndSaveSDOs()
        {
            GenerateAndSaveSDOs(null);
        }

        /// <summary>
        /// Rebuilds the SDO list from device settings and saves it, but only when I/O mapping
        /// generation is enabled on the connector. On parameter sets that support IParameterSet5,
        /// BeginUpdate and EndUpdate bracket all changes, and the finally block ends the update
        /// even when generation throws.
        /// </summary>
        private void GenerateAndSaveSDOs(System.Version ConfigVersion)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            Debug.Assert(con != null);
            if (!PDOHelper.IsGenerateIoMappingEnabled(con))
            {
                return;
            }
            (con.HostParameterSet as IParameterSet5)?.BeginUpdate();
            try
            {
                if (ConfigVersion == null)
                {
                    ConfigVersion = CANConfigVersionManager.GetConfigVersion(device);
                }
                if (ConfigVersion < new System.Version(3, 5, 1, 0))
                {
                    GenerateAndSaveSDOs03050000();
                }
                else
                {
                    GenerateAndSaveSDOs03050100();
                }
            }
            finally
            {
                (con.HostParameterSet as IParameterSet5)?.EndUpdate();
            }
        }

        /// <summary>
        /// Sets _bDownloadSDOs to false when the not-initialize flag reads TRUE (ignoring case) and
        /// to true for any other non-empty text. Missing options or an empty flag keep the previous
        /// value, and an exception resets it to true.
        /// </summary>
        private void UpdateDownloadSDOVariable(IConnector con)
        {
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
            {
                IParameter reqSDODownload = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                if (reqSDODownload != null)
                {
                    try
                    {
                        String sValue = reqSDODownload.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
                        if (sValue != null && sValue != "")
                        {
                            _bDownloadSDOs = (sValue.ToUpperInvariant() != Boolean.TrueString.ToUpperInvariant());
                        }
                    }
                    catch
                    {
                        _bDownloadSDOs = true;
                    }
                }
            }
        }

        /// <summary>
        /// With bOnlyUserSDOs, the stored array is reloaded without implicit entries and written
        /// back, which removes those entries from storage. SDOList is restored afterwards, so the
        /// caller's working list is unaffected. Otherwise the array parameter is removed and any
        /// count parameter is set to 0.
        /// </summary>
        private void EraseSDOs03050100(Boolean bOnlyUserSDOs)
        {
            if (bOnlyUserSDOs)
            {
                List<ODObject> appDefinedSDOList = SDOList;
                SDOList = LoadSDOFromConfig03050100(false);
                SaveSDOToConfig03050100();
                SDOList = appDefinedSDOList;
            }
            else
            {
                IConnector con = CANHelper.GetRemoteDeviceConnector(device);

                // Configuration independent
                // -------------------------
                con.HostParameterSet.RemoveParameter(CANConstants.CAN_SDO_START_ADDRESS);

                IParameter reqNumberOfSdo = con.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
                if (reqNumberOfSdo != null)
                {
                    reqNumberOfSdo.Value = "0";
                }
            }
        }

        /// <summary>
        /// Reads each element of the SDO array parameter into an ODObject; a missing array yields
        /// an empty list. Custom items set the entry kind (SendBeforeConfig, ImplicitSDO,
        /// CreateAllSDO, else user-defined) and the Signed and Real flags. uiLine records the
        /// 1-based position among all elements, skipped ones included, and
        /// GenerateAndSaveSDOs03050100 uses it to reinsert entries.
        /// </summary>
        private List<ODObject> LoadSDOFromConfig03050100(Boolean bIncludeImplicitSDOs)
        {
            IParameter par = CANHelper.GetRemoteDeviceConnector(device).HostParameterSet.GetParameter(CANConstants.CAN_SDO_START_ADDRESS);
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(hexadecimalValues: true, typed: true, displayMode: DisplayMode.CurrentInputDisplayMode);
            List<ODObject> sdoList = new List<ODObject>();
            if (par != null)
            {
                UInt32 uiParamIndex = 0;
                UInt32 uiBeforeConfig = 0;
                UInt32 uiUnfilteredIndex = 0;
                Boolean bImpSDOFraction = false;
                foreach (IDataElement paramElement in par.SubElements)
                {
                    ODObject sdo = new ODObject();
                    TypeClass eType;
                    object value;
                    String sValue;
                    Boolean isSigned = false;
                    Boolean isReal = false;

                    sdo.eSDOType = SDOType.UserDefinedSDO;
                    uiUnfilteredIndex++;
                    sdo.uiLine = uiUnfilteredIndex;
                    // If an element carries several kind items, the last one listed wins. A
                    // SendBeforeConfig item is counted even if a later item overrides the kind.
                    foreach (object oItem in paramElement.CustomItems)
                    {
                        switch (((ICustomItem)oItem).Name.ToLowerInvariant())
                        {
                            case "real":
                                isReal = true;
                                break;

                            case "sendbeforeconfig":
                                sdo.eSDOType = SDOType.SendBeforeConfig;
                                uiBeforeConfig++;
                                break;

                            case "implicitsdo":
                                sdo.eSDOType = SDOType.ImplicitSDO;
                                break;

                            case "signed":
                                isSigned = true;
                                break;

                            case "createallsdo":
                                sdo.eSDOType = SDOType.CreateAllSDO;
                                break;
                        }
                    }

                    if (!bIncludeImplicitSDOs)
                    {
                        if (sdo.eSDOType == SDOType.ImplicitSDO)
                        {
                            continue;
                        }

                        if (!bImpSDOFraction)
                        {
                            // The addresses in line property also includes implicit SDOs
                            if (sdo.eSDOType == SDOType.CreateAllSDO || sdo.eSDOType == SDOType.UserDefinedSDO)
                            {
                                bImpSDOFraction = true;
                                uiParamIndex = uiUnfilteredIndex - uiBeforeConfig - 1;
                            }
                        }
                    }

                    sdo.sName = paramElement.VisibleName;
                    sdo.sComment = paramElement.Description;

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value;
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        converterFromIEC.GetInteger(sValue, out value, out eType);
                        sdo.uiIndex = Convert.ToUInt32(value);
                    }

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        converterFromIEC.GetInteger(sValue, out value, out eType);
                        sdo.usSubIndex = Convert.ToUInt16(value);
                    }

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value;
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        converterFromIEC.GetInteger(sValue, out value, out eType);
                        sdo.uiBitSize = Convert.ToUInt16(value);
                    }

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        sdo.bAbortWhenError = converterFromIEC.GetBoolean(sValue);
                    }

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        sdo.bJumpLineWhenError = converterFromIEC.GetBoolean(sValue);
                    }

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value;
                    if (!String.IsNullOrEmpty(sValue))
                    {
                        converterFromIEC.GetInteger(sValue, out value, out eType);
                        sdo.uiJumpLine = Convert.ToUInt16(value);
                        // Jump lines of 0 (no jump) or at or below uiParamIndex are kept as
                        // stored.
                        if (!bIncludeImplicitSDOs && sdo.uiJumpLine != 0 && sdo.uiJumpLine > uiParamIndex) { sdo.uiJumpLine -= uiParamIndex; }
                    }

                    sValue = paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value;

                    // Signed values are stored as unsigned bit patterns and turned back into
                    // decimal text here, e.g. 16#FFFFFFFF becomes -1. The bit size picks SInt up
                    // to 8, Int up to 16 and DInt up to 32; larger sizes leave eDataType
                    // unassigned.
                    if (isSigned)
                    {
                        Int32 i = 0;

                        if (sdo.uiBitSize <= 8)
                        {
                            sdo.eDataType = TypeClass.SInt;
                        }
                        else if (sdo.uiBitSize <= 16)
                        {
                            sdo.eDataType = TypeClass.Int;
                        }
                        else if (sdo.uiBitSize <= 32)
                        {
                            sdo.eDataType = TypeClass.DInt;
                        }

                        converterFromIEC.GetInteger(sValue, out value, out eType);
                        i = (Int32)Convert.ToUInt64(value);
                        sValue = i.ToString();
                    }
                    else if (isReal)
                    {
                        // REAL values are stored as the 32-bit pattern of an IEEE single and
                        // converted back to a REAL literal, e.g. 16#3F800000 becomes 1.0.
                        sdo.eDataType = TypeClass.Real;

                        converterFromIEC.GetInteger(sValue, out value, out eType);
                        float fVal = BitConverter.ToSingle(BitConverter.GetBytes((int)Convert.ToUInt64(value)), 0);
                        sValue = converterToIEC.GetReal(fVal, TypeClass.Real);
                    }
                    else if (sdo.uiBitSize <= 8)
                    {
                        sdo.eDataType = TypeClass.USInt;
                    }
                    else if (sdo.uiBitSize <= 16)
                    {
                        sdo.eDataType = TypeClass.UInt;
                    }
                    else if (sdo.uiBitSize <= 32)
                    {
                        sdo.eDataType = TypeClass.UDInt;
                    }
                    // Access rights are read only from elements exposing IDataElement6; other
                    // elements leave eAccessRights at its default.
                    if (paramElement is IDataElement6)
                    {
                        if (((IDataElement6)paramElement).GetAccessRight(false) == AccessRight.ReadWrite)
                        {
                            sdo.eAccessRights = AccessType.rw;
                        }
                        else
                        {
                            sdo.eAccessRights = AccessType.ro;
                        }
                    }

                    sdo.sValue = sValue;

                    sdoList.Add(sdo);
                }
            }

            // Jump lines are turned into object references so they survive reordering and
            // deletion; UpdateSDOReferences turns them back into positions before saving. A line
            // of 0 or beyond the list end gives no reference.
            foreach (ODObject item in sdoList)
            {
                if (item.uiJumpLine > 0 && item.uiJumpLine <= sdoList.Count)
                {
                    item.ReferenceSDO = sdoList[(int)item.uiJumpLine - 1];
                }
                else
                {
                    item.ReferenceSDO = null;
                }
            }

            return sdoList;
        }

        /// <summary>
        /// Writes SDOList into the single array parameter, whose declared type carries the element
        /// count, e.g. 3 entries give ARRAY[0..2]. An existing parameter with a different type,
        /// such as after adding an entry, is erased and recreated. With an empty list nothing is
        /// added. Each element's custom items are cleared and rebuilt from the entry's data type
        /// and kind.
        /// </summary>
        private void SaveSDOToConfig03050100()
        {
            IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(hexadecimalValues: true, typed: true, displayMode: DisplayMode.CurrentInputDisplayMode);
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            IStringRef VisName;
            IStringRef descStingRef;
            UInt32 nSDOs = (UInt32)SDOList.Count;

            // Calculate reference lines
            UpdateSDOReferences();

            IParameterSet2 paramSet;
            IStringTable strTable;

            // A host parameter set without IParameterSet2 cannot be written, and the method
            // returns without saving.
            try
            {
                paramSet = (IParameterSet2)con.HostParameterSet;
                strTable = paramSet.StringTable;
            }
            catch
            {
                return;
            }

            IParameterSection2 pSection = ParameterHelper.GetOrCreateSection(paramSet, null, "SDOs");

            String type = "localTypes:ARRAY[0.." + (nSDOs - 1) + "] OF " + CANConstants.CAN_STRUCT_SDO;

            IParameter par = con.HostParameterSet.GetParameter(CANConstants.CAN_SDO_START_ADDRESS);
            if (par != null)
            {
                Boolean rebuild = true;
                // The type is compared only through IParameter10; a parameter without that
                // interface is rebuilt every time.
                if (par is IParameter10 && ((IParameter10)par).ParamType.Equals(type))
                {
                    rebuild = false;
                }
                if (rebuild)
                {
                    EraseSDOs03050100(false);
                    par = null;
                }
            }

            if (nSDOs > 0)
            {
                if (par == null)
                {
                    VisName = strTable.CreateStringRef("", "", "SDO List");
                    descStingRef = strTable.CreateStringRef("", "", "");
                    par = paramSet.AddParameter(CANConstants.CAN_SDO_START_ADDRESS, VisName, descStingRef, AccessRight.ReadOnly, AccessRight.ReadOnly, ChannelType.NotMapable, type, pSection);
                }

                // The download flag and the DriverSpecific count text are refreshed on each save,
                // whether the array was reused or recreated.
                UpdateDownloadSDOVariable(con);

                if (par is IParameter4)
                {
                    ((IParameter4)par).SetDownload(_bDownloadSDOs);
                }

                if (par is IParameter13)
                {
                    ((IParameter13)par).DriverSpecific = nSDOs.ToString();
                }

                for (int i = 0; i < nSDOs; i++)
                {
                    ODObject sdoItem = SDOList[i];
                    // Elements lacking IDataElement4 or an ICustomItemList2 are skipped and keep
                    // their previous content.
                    IDataElement4 paramElement = ((IDataElement)par).SubElements[i] as IDataElement4;
                    if (paramElement != null)
                    {
                        ICustomItemList2 customItemList2 = paramElement.CustomItems as ICustomItemList2;
                        if (customItemList2 != null)
                        {
                            VisName = strTable.CreateStringRef("", "", sdoItem.sName);
                            paramElement.SetName(VisName);

                            descStingRef = strTable.CreateStringRef("", "", sdoItem.sComment);
                            paramElement.SetDescription(descStingRef);

                            customItemList2.Clear();

                            String sValue = converterToIEC.GetInteger(sdoItem.uiIndex, TypeClass.UInt);
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value = sValue;

                            sValue = converterToIEC.GetInteger(sdoItem.usSubIndex, TypeClass.USInt);
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = sValue;
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value = sdoItem.uiBitSize.ToString();
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = sdoItem.bAbortWhenError.ToString().ToUpperInvariant();
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = sdoItem.bJumpLineWhenError.ToString().ToUpperInvariant();
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value = sdoItem.uiJumpLine.ToString();

                            // REAL values are written as the UDINT bit pattern of the single, the
                            // reverse of loading: 1.0 becomes 16#3F800000.
                            if (sdoItem.eDataType == TypeClass.Real)
                            {
                                object obj;
                                TypeClass eType;
                                converterFromIEC.GetLiteralValue(sdoItem.sValue, out obj, out eType);
                                UInt32 realval = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(obj)), 0);
                                sValue = converterToIEC.GetInteger(realval, TypeClass.UDInt);
                                customItemList2.Add("<Real />", -1);
                            }
                            else if (sdoItem.IsSignedType)
                            {
                                // Signed decimal text becomes its 32-bit two's-complement pattern,
                                // e.g. -1 becomes 16#FFFFFFFF. Text already starting with 16# is
                                // written unchanged.
                                if (!sdoItem.sValue.StartsWith("16#"))
                                {
                                    object obj;
                                    TypeClass eType;
                                    converterFromIEC.GetInteger(sdoItem.sValue, out obj, out eType);
                                    UInt32 n = (UInt32)Convert.ToInt32(obj);
                                    sValue = converterToIEC.GetInteger(n, TypeClass.UDInt);
                                }
                                else
                                {
                                    sValue = sdoItem.sValue;
                                }
                                customItemList2.Add("<Signed />", -1);
                            }
                            else
                            {
                                sValue = sdoItem.sValue;
                            }
                            paramElement.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = sValue;

                            // At most one kind item is added. A user-defined entry gets none, and
                            // that absence is how loading recognizes it.
                            if (sdoItem.eSDOType == SDOType.ImplicitSDO)
                            {
                                customItemList2.Add("<ImplicitSDO />", -1);
                            }
                            else if (sdoItem.eSDOType == SDOType.SendBeforeConfig)
                            {
                                customItemList2.Add("<SendBeforeConfig />", -1);
                            }
                            else if (sdoItem.eSDOType == SDOType.CreateAllSDO)
                            {
                                customItemList2.Add("<CreateAllSDO />", -1);
                            }

                            // For elements supporting IDataElement8, both access-right flags
                            // follow bReadOnly.
                            if (paramElement is IDataElement8)
                            {
                                ((IDataElement8)paramElement).SetAccessRight(false, sdoItem.bReadOnly ? AccessRight.ReadOnly : AccessRight.ReadWrite);
                                ((IDataElement8)paramElement).SetAccessRight(true, sdoItem.bReadOnly ? AccessRight.ReadOnly : AccessRight.ReadWrite);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds SDOList in this order: leading stored entries, then generated general, PDO and
        /// safety entries, then user entries that sat between implicit blocks reinserted at their
        /// old position, then the entries after the last implicit block. The result is filtered
        /// against the EDS, announced and saved. If SDOList holds no implicit entries, it is first
        /// reloaded with them so the factory receives the previous generation.
        /// </summary>
        private void GenerateAndSaveSDOs03050100()
        {
            // open the global OD from in device desc      
            ObjectDictionary OD = _helper?.CreateObjectDirectory();

            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            List<ODObject> leadingList = new List<ODObject>();
            List<ODObject> insertedList = new List<ODObject>();
            List<ODObject> trailingList = new List<ODObject>();
            List<ODObject> generatedList = new List<ODObject>();
            Debug.Assert(con != null);

            List<ODObject> refSDOs;
            if (SDOList.Any(sdo => sdo.eSDOType == SDOType.ImplicitSDO))
            {
                refSDOs = SDOList;
            }
            else
            {
                SDOList = LoadSDOFromConfig03050100(true);
                refSDOs = SDOList;
            }

            ImplicitSDOFactory factory = new ImplicitSDOFactory(refSDOs);

            bool implicitSDOPresent = false;
            // Partition example: [SendBeforeConfig A, user B, implicit I1, user C, implicit I2,
            // user D] gives leading [A, B]. C goes to trailing, then moves to inserted at I2, and
            // D stays trailing. Implicit entries themselves are dropped and replaced by fresh
            // generation.
            foreach (ODObject item in SDOList)
            {
                if (item.eSDOType == SDOType.ImplicitSDO)
                {
                    implicitSDOPresent = true;
                    insertedList.AddRange(trailingList);
                    trailingList.Clear();
                }
                else if (!implicitSDOPresent)
                {
                    leadingList.Add(item);
                }
                else
                {
                    trailingList.Add(item);
                }
            }

            // With no implicit entries, every leading entry except SendBeforeConfig moves after
            // the generated block; e.g. [SendBeforeConfig A, user B] gives leading [A] and
            // trailing [B].
            if (!implicitSDOPresent)
            {
                List<ODObject> movedSDOs = new List<ODObject>();
                foreach (ODObject item in leadingList.Where(sdo => sdo.eSDOType != SDOType.SendBeforeConfig))
                {
                    trailingList.Add(item);
                    movedSDOs.Add(item);
                }
                foreach (ODObject item in movedSDOs)
                {
                    leadingList.Remove(item);
                }
            }

            generatedList.AddRange(leadingList);

            // general parameters
            CreateGeneralParams(factory, ref generatedList);

            // mapping parameters
            CreateMappingParams(factory, ref generatedList);

            // CANopen Safety SRDOs
            CreateSafetySRDOs(factory, ref generatedList);

            // Inserted entries go back at their 1-based uiLine, e.g. uiLine 4 inserts at index 3.
            // A line of 0 or past the current end appends. Insertions happen in list order, so
            // each one shifts the entries after it.
            foreach (ODObject item in insertedList)
            {
                if (item.uiLine == 0 || item.uiLine > generatedList.Count)
                {
                    generatedList.Add(item);
                }
                else
                {
                    generatedList.Insert((int)item.uiLine - 1, item);
                }
            }

            generatedList.AddRange(trailingList);

            SDOList = new List<ODObject>();
            foreach (ODObject item in generatedList)
            {
                ODObject odEntry = OD?.GetObject((int)item.uiIndex, (byte)item.usSubIndex);
                // An entry is kept when there is no dictionary, when the EDS marks it writable,
                // when the EDS lacks it but IsMandatoryObject accepts it, or when it is
                // user-defined. For example, a generated 0x1006 write against an EDS that has
                // 0x1006 read-only is dropped.
                if (OD == null ||
                    (odEntry != null && odEntry.bIsWritable) ||
                    (odEntry == null && IsMandatoryObject(item.uiIndex, item.usSubIndex)) ||
                    item.eSDOType == SDOType.UserDefinedSDO)
                {
                    SDOList.Add(item);
                }
            }

            // Notification runs on the filtered list before it is saved, so any change a handler
            // makes to the list is included in the save.
            CANNotification.SystemInstance.OnImplicitSDOGenerating(device.MetaObject, SDOList);

            SaveSDOToConfig03050100();
        }

        /// <summary>
        /// True for every sub-index of the PDO mapping ranges, and for sub-indices 1 and 2 (COB-ID,
        /// transmission type) of the PDO communication ranges. For example, (0x1A00, 3) and
        /// (0x1800, 1) are true, while (0x1800, 3) and (0x1017, 0) are false.
        /// </summary>
        private static bool IsMandatoryObject(UInt32 uiIndex, UInt16 usSubIndex)
        {
            // PDO mapping parameters
            if ((uiIndex >= 0x1600 && uiIndex <= 0x17FF) || (uiIndex >= 0x1A00 && uiIndex <= 0x1BFF))
            {
                return true;
            }

            // PDO communication parameters: COB-ID and transmission type
            if ((uiIndex >= 0x1400 && uiIndex <= 0x15FF) || (uiIndex >= 0x1800 && uiIndex <= 0x19FF))
            {
                if (usSubIndex == 1 || usSubIndex == 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts references back into 1-based positions, e.g. a reference to the third entry
        /// sets uiJumpLine to 3. A reference no longer in the list clears the jump entirely. An
        /// entry with jumping enabled, a line but no reference gets Count + 1, one past the last
        /// entry, e.g. 6 for five entries.
        /// </summary>
        public void UpdateSDOReferences()
        {
            foreach (ODObject sdo in SDOList)
            {
                if (sdo.ReferenceSDO != null)
                {
                    int index = SDOList.IndexOf(sdo.ReferenceSDO);
                    if (index >= 0)
                    {
                        sdo.uiJumpLine = (UInt32)(index + 1);
                    }
                    else
                    {
                        sdo.bJumpLineWhenError = false;
                        sdo.uiJumpLine = 0;
                        sdo.ReferenceSDO = null;
                    }
                }
                else if (sdo.bJumpLineWhenError && sdo.uiJumpLine > 0)
                {
                    sdo.uiJumpLine = (UInt32)(SDOList.Count + 1);
                }
            }
        }

        /// <summary>
        /// Reads the stored entry count of the older layout. It returns false with 0 when there is
        /// no device, connector, count parameter or value, or when the text is not an unsigned
        /// number.
        /// </summary>
        public bool GetNumberOfSDOsInConfig03050000(out UInt32 uiNumberofSDO)
        {
            uiNumberofSDO = 0;
            if (device == null)
            {
                return false;
            }
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return false;
            }
            if (con.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                IParameter parNumberOfSdo = con.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
                if (!String.IsNullOrEmpty(parNumberOfSdo.Value))
                {
                    return UInt32.TryParse(parNumberOfSdo.Value, out uiNumberofSDO);
                }
            }
            return false;
        }

        /// <summary>
        /// Removes per-entry parameters and their value parameters up to the stored count. With
        /// bOnlyUserSDOs, read-write entries are kept and moved down to close gaps. For example,
        /// entries 0-3 with 0 and 2 read-write: 0 stays, 1 is removed, 2 moves to offset 1 with its
        /// value parameter, 3 is removed, and the count becomes 2.
        /// </summary>
        private void EraseSDOs03050000(Boolean bOnlyUserSDOs)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return;
            }

            Int32 iNumberOfSDOs = 0;
            IParameter parNumberOfSdo = con.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
            if (parNumberOfSdo != null && !String.IsNullOrWhiteSpace(parNumberOfSdo.Value))
            {
                Int32.TryParse(parNumberOfSdo.Value, out iNumberOfSDOs);
            }

            UInt32 uiUserIndex = 0;
            for (UInt32 i = 0; i < iNumberOfSDOs; i++)
            {
                long paramID = CANConstants.CAN_SDO_START_ADDRESS + i;
                IParameter2 par = con.HostParameterSet.GetParameter(paramID) as IParameter2;
                if (par != null)
                {
                    // Here user entries are recognized by read-write access, not by custom items.
                    if (bOnlyUserSDOs && ((IParameter)par).GetAccessRight(false) == AccessRight.ReadWrite)
                    {
                        // Move the user SDO to the next free position
                        if (i != uiUserIndex)
                        {
                            par.SetParameterId(CANConstants.CAN_SDO_START_ADDRESS + uiUserIndex);
                            // The value parameter still has the old offset i, so it is looked up
                            // by i and then renumbered to the new offset.
                            par = con.HostParameterSet.GetParameter(CANConstants.CAN_SDO_VALUE_START_ADDRESS + i) as IParameter2;
                            if (par != null)
                            {
                                par.SetParameterId(CANConstants.CAN_SDO_VALUE_START_ADDRESS + uiUserIndex);
                            }
                        }
                        uiUserIndex++;
                    }
                    else
                    {
                        con.HostParameterSet.RemoveParameter(paramID);
                        paramID = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                        con.HostParameterSet.RemoveParameter(paramID);
                    }
                }
            }

            // Without a count parameter, the removals above still happen but no count is written.
            if (parNumberOfSdo == null)
            {
                return;
            }
            if (bOnlyUserSDOs)
            {
                parNumberOfSdo.Value = uiUserIndex.ToString();
            }
            else
            {
                parNumberOfSdo.Value = "0";
            }
        }

        /// <summary>
        /// Reads the per-entry parameters of the older layout. Access rights give the default kind
        /// (read-write means user-defined, otherwise implicit), and custom items can override it.
        /// Missing parameters within the count are skipped. Jump lines are resolved to references
        /// at the end, as in the newer layout.
        /// </summary>
        private List<ODObject> LoadSDOFromConfig03050000(Boolean bIncludeImplicitSDOs, Boolean bCheckConsistency)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return new List<ODObject>();
            }

            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass eType;
            object value;
            List<ODObject> sdoList = new List<ODObject>();
            UInt32 uiNumberOfSDOs;
            GetNumberOfSDOsInConfig03050000(out uiNumberOfSDOs);

            // Counts contiguous parameters from the start address. If more exist than the stored
            // count says, e.g. 7 present against a count of 5, all 7 are read.
            if (bCheckConsistency)
            {
                long paramID = CANConstants.CAN_SDO_START_ADDRESS;
                while (con.HostParameterSet.Contains(paramID))
                {
                    paramID++;
                }
                paramID -= CANConstants.CAN_SDO_START_ADDRESS;
                if (paramID > uiNumberOfSDOs)
                {
                    uiNumberOfSDOs = (UInt32)paramID;
                }
            }

            Int32 iLine = 1;
            UInt32 uiParamIndex = 0;
            UInt32 uiBeforeConfig = 0;
            Boolean bImpSDOFraction = false;

            for (Int32 i = 0; i < uiNumberOfSDOs; i++)
            {
                long paramID = CANConstants.CAN_SDO_START_ADDRESS + i;
                // A parameter that throws while being read is skipped without a message, and later
                // entries still load.
                try
                {
                    IParameter par = con.HostParameterSet.GetParameter(paramID);
                    if (par != null)
                    {
                        ODObject sdo = new ODObject();
                        Boolean isSigned = false;

                        if (par.GetAccessRight(false) == AccessRight.ReadWrite)
                        {
                            sdo.eAccessRights = AccessType.rw;
                            sdo.eSDOType = SDOType.UserDefinedSDO;
                        }
                        else
                        {
                            sdo.eAccessRights = AccessType.ro;
                            sdo.eSDOType = SDOType.ImplicitSDO;
                        }

                        String sValue;
                        if (par.CustomItems != null)
                        {
                            foreach (object oItem in par.CustomItems)
                            {
                                switch (((ICustomItem)oItem).Name.ToLowerInvariant())
                                {
                                    case "sendbeforeconfig":
                                        sdo.eSDOType = SDOType.SendBeforeConfig;
                                        uiBeforeConfig++;
                                        break;

                                    case "createallsdo":
                                        sdo.eSDOType = SDOType.CreateAllSDO;
                                        break;

                                    case "signed":
                                        isSigned = true;
                                        break;

                                    case "implicitsdo":
                                        sdo.eSDOType = SDOType.ImplicitSDO;
                                        break;
                                }
                            }
                        }

                        if (!bIncludeImplicitSDOs)
                        {
                            if (sdo.eSDOType == SDOType.ImplicitSDO)
                            {
                                continue;
                            }

                            if (!bImpSDOFraction)
                            {
                                // The addresses in line property also includes implicit SDOs
                                if (sdo.eSDOType == SDOType.CreateAllSDO || sdo.eSDOType == SDOType.UserDefinedSDO)
                                {
                                    bImpSDOFraction = true;
                                    // Same renumbering as the newer layout, computed from the
                                    // 0-based offset: with one SendBeforeConfig and three implicit
                                    // entries first, the first user entry is at i = 4, giving 4 -
                                    // 1 = 3.
                                    uiParamIndex = (UInt32)(i - uiBeforeConfig);
                                }
                            }
                        }

                        sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out value, out eType);
                            sdo.uiIndex = Convert.ToUInt32(value);
                        }

                        sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out value, out eType);
                            sdo.usSubIndex = Convert.ToUInt16(value);
                        }

                        sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value;
                        if (sValue != null && sValue != "")
                        {
                            converterFromIEC.GetInteger(sValue, out value, out eType);
                            sdo.uiBitSize = Convert.ToUInt16(value);
                        }

                        // A separate value parameter, which the save path uses for REAL entries,
                        // takes precedence over the inline value. Its base type goes to sDataType,
                        // and eDataType is then not assigned.
                        if (con.HostParameterSet.Contains(CANConstants.CAN_SDO_VALUE_START_ADDRESS + i))
                        {
                            IParameter valuePar = con.HostParameterSet.GetParameter(CANConstants.CAN_SDO_VALUE_START_ADDRESS + i);
                            sdo.sValue = valuePar.Value;
                            sdo.sDataType = valuePar.BaseType;
                        }
                        else
                        {
                            if (isSigned)
                            {
                                Int32 iValue = 0;

                                if (sdo.uiBitSize <= 8)
                                {
                                    sdo.eDataType = TypeClass.SInt;
                                }
                                else if (sdo.uiBitSize <= 16)
                                {
                                    sdo.eDataType = TypeClass.Int;
                                }
                                else if (sdo.uiBitSize <= 32)
                                {
                                    sdo.eDataType = TypeClass.DInt;
                                }

                                converterFromIEC.GetInteger(par.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value, out value, out eType);
                                iValue = (Int32)Convert.ToUInt64(value);
                                sValue = iValue.ToString();
                            }
                            else
                            {
                                sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value;

                                if (sdo.uiBitSize <= 8)
                                {
                                    sdo.eDataType = TypeClass.USInt;
                                }
                                else if (sdo.uiBitSize <= 16)
                                {
                                    sdo.eDataType = TypeClass.UInt;
                                }
                                else if (sdo.uiBitSize <= 32)
                                {
                                    sdo.eDataType = TypeClass.UDInt;
                                }
                            }

                            if (!String.IsNullOrEmpty(sValue))
                            {
                                sdo.sValue = sValue;
                            }
                        }

                        sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
                        if (sValue != null && sValue != "")
                        {
                            sdo.bAbortWhenError = converterFromIEC.GetBoolean(sValue);
                        }

                        sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
                        if (sValue != null && sValue != "")
                        {
                            sdo.bJumpLineWhenError = converterFromIEC.GetBoolean(sValue);
                        }

                        sValue = par.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value;
                        if (!String.IsNullOrEmpty(sValue))
                        {
                            converterFromIEC.GetInteger(sValue, out value, out eType);
                            sdo.uiJumpLine = Convert.ToUInt16(value);
                            if (!bIncludeImplicitSDOs && sdo.uiJumpLine > 0 && sdo.uiJumpLine > uiParamIndex) { sdo.uiJumpLine -= uiParamIndex; }
                        }

                        // uiLine counts only entries kept after filtering, unlike the newer
                        // layout, where skipped implicit elements are counted too.
                        sdo.uiLine = (UInt32)iLine++;
                        sdo.sName = par.VisibleName;
                        sdo.sComment = par.Description;
                        sdoList.Add(sdo);
                    }
                }
                catch
                {
                }
            }

            foreach (ODObject item in sdoList)
            {
                if (item.uiJumpLine > 0 && item.uiJumpLine <= sdoList.Count)
                {
                    item.ReferenceSDO = sdoList[(int)item.uiJumpLine - 1];
                }
                else
                {
                    item.ReferenceSDO = null;
                }
            }

            return sdoList;
        }

        /// <summary>
        /// Writes one entry as the parameter at CAN_SDO_START_ADDRESS + uiSDOIndex and, for REAL
        /// entries, a value parameter at CAN_SDO_VALUE_START_ADDRESS plus the same offset. An
        /// existing parameter is reused only if its name, description and ReadOnly online access
        /// still match. Otherwise it is removed and recreated, in its old section when
        /// bReuseSections is set. Any exception abandons the entry without a message.
        /// </summary>
        private void SaveSDOItem03050000(ODObject item, UInt32 uiSDOIndex, IParameterSet2 paramset, IParameterSection2 section, Boolean bReuseSections)
        {
            IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(hexadecimalValues: true, typed: true, displayMode: DisplayMode.CurrentInputDisplayMode);
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IStringRef descStingRef;
            IStringRef VisName;
            IStringTable strTable = paramset.StringTable;
            String sName = item.sName;

            // An unnamed entry is named by its hexadecimal index and subindex literals joined with
            // a colon.
            if (sName == "")
            {
                String sIndex = converterToIEC.GetInteger(item.uiIndex, TypeClass.UInt);
                String sSubIndex = converterToIEC.GetInteger(item.usSubIndex, TypeClass.USInt);
                sName = sIndex + ":" + sSubIndex;
            }

            long paramID = CANConstants.CAN_SDO_START_ADDRESS + uiSDOIndex;
            long valueParamID = CANConstants.CAN_SDO_VALUE_START_ADDRESS + uiSDOIndex;
            VisName = strTable.CreateStringRef("", "", sName);
            descStingRef = strTable.CreateStringRef("", "", item.sComment);

            try
            {
                AccessRight accessRight = AccessRight.ReadWrite;
                if (item.bReadOnly)
                {
                    accessRight = AccessRight.ReadOnly;
                }

                IParameter par = null;
                IParameter4 par4 = null;
                IParameter valuePar = null;

                if (paramset.Contains(paramID))
                {
                    par = paramset.GetParameter(paramID);
                    if (par.VisibleName != sName || par.Description != item.sComment || par.GetAccessRight(true) != AccessRight.ReadOnly)
                    {
                        if (bReuseSections)
                        {
                            section = (IParameterSection2)par.Section;
                        }
                        paramset.RemoveParameter(paramID);
                        par = null;
                    }
                }

                if (par == null)
                {
                    par = paramset.AddParameter(paramID, VisName, descStingRef, AccessRight.ReadOnly, accessRight, ChannelType.NotMapable, "localTypes:" + CANConstants.CAN_STRUCT_SDO, section);
                }

                par4 = par as IParameter4;
                if (par4 != null)
                {
                    par4.SetDownload(_bDownloadSDOs);
                }

                ICustomItemList2 customItemList2 = par.CustomItems as ICustomItemList2;
                if (customItemList2 != null)
                {
                    customItemList2.Clear();
                }

                String sValue;
                // REAL entries keep their value in a std:REAL parameter and store 0 inline. The
                // value parameter is recreated when its type, name or description no longer match.
                if (item.eDataType == TypeClass.Real)
                {
                    // Real values are stored in a separate parameter
                    if (paramset.Contains(valueParamID))
                    {
                        valuePar = paramset.GetParameter(valueParamID);
                        if (!valuePar.BaseType.ToLowerInvariant().Equals("real") || valuePar.VisibleName != sName || valuePar.Description != item.sComment)
                        {
                            paramset.RemoveParameter(valueParamID);
                            valuePar = null;
                        }
                    }

                    if (valuePar == null)
                    {
                        VisName = strTable.CreateStringRef("", "", sName);
                        descStingRef = strTable.CreateStringRef("", "", item.sComment);
                        valuePar = paramset.AddParameter(valueParamID, VisName, descStingRef, AccessRight.ReadOnly, accessRight, ChannelType.NotMapable, "std:REAL", section);
                    }

                    valuePar.Value = item.sValue;
                    par.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = "0";

                    par4 = valuePar as IParameter4;
                    if (par4 != null)
                    {
                        par4.SetDownload(_bDownloadSDOs);
                    }
                }
                else
                {
                    // Non-REAL entries drop any leftover value parameter, because loading would
                    // otherwise prefer it over the inline value.
                    if (paramset.Contains(valueParamID))
                    {
                        paramset.RemoveParameter(valueParamID);
                    }

                    if (item.IsSignedType)
                    {
                        // Signed decimal text becomes its unsigned 32-bit pattern, e.g. -2 becomes
                        // 16#FFFFFFFE; 16# text is stored unchanged.
                        if (!item.sValue.StartsWith("16#"))
                        {
                            object obj;
                            TypeClass eType;
                            converterFromIEC.GetInteger(item.sValue, out obj, out eType);
                            UInt32 n = (UInt32)Convert.ToInt32(obj);
                            par.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = converterToIEC.GetInteger(n, TypeClass.UDInt);
                        }
                        else
                        {
                            par.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = item.sValue;
                        }

                        if (customItemList2 != null)
                        {
                            customItemList2.Add("<Signed />", -1);
                        }
                    }
                    else
                    {
                        par.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = item.sValue;
                    }
                }

                sValue = converterToIEC.GetInteger(item.uiIndex, TypeClass.UInt);
                par.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value = sValue;

                sValue = converterToIEC.GetInteger(item.usSubIndex, TypeClass.USInt);
                par.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = sValue;
                par.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value = item.uiBitSize.ToString();
                par.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
                par.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
                par.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value = item.uiJumpLine.ToString();

                if (customItemList2 != null)
                {
                    if (item.eSDOType == SDOType.ImplicitSDO)
                    {
                        customItemList2.Add("<ImplicitSDO />", -1);
                    }
                    else if (item.eSDOType == SDOType.SendBeforeConfig)
                    {
                        customItemList2.Add("<SendBeforeConfig />", -1);
                    }
                    else if (item.eSDOType == SDOType.CreateAllSDO)
                    {
                        customItemList2.Add("<CreateAllSDO />", -1);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes SDOList as consecutive parameters from offset 0, after deleting offsets from
        /// SDOList.Count up to the stored count; e.g. 5 stored and 3 in the list removes offsets 3
        /// and 4. The count parameter is created if missing and set before the entries are written.
        /// </summary>
        private void SaveSDOToConfig03050000()
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            if (con == null)
            {
                return;
            }

            // Calculate reference lines
            UpdateSDOReferences();
            UpdateDownloadSDOVariable(con);

            Int32 numberofSDOs = 0;
            if (con.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                String nrsdos = con.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS).Value;
                if (!String.IsNullOrEmpty(nrsdos))
                {
                    Int32.TryParse(nrsdos, out numberofSDOs);
                }
            }

            // The stored count is read before it is overwritten, so the stale range can still be
            // found.
            for (Int32 i = SDOList.Count; i < numberofSDOs; i++)
            {
                long paramID = CANConstants.CAN_SDO_START_ADDRESS + i;
                if (con.HostParameterSet.Contains(paramID))
                {
                    con.HostParameterSet.RemoveParameter(paramID);
                }
                paramID = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                if (con.HostParameterSet.Contains(paramID))
                {
                    con.HostParameterSet.RemoveParameter(paramID);
                }
            }

            IParameterSet2 paramSet = null;
            IStringTable strTable = null;
            try
            {
                paramSet = (IParameterSet2)con.HostParameterSet;
                strTable = paramSet.StringTable;
            }
            catch
            {
            }

            if (paramSet == null)
            {
                return;
            }

            IParameterSection2 pSection = ParameterHelper.GetOrCreateSection(paramSet, null, "SDOs");
            if (pSection == null || strTable == null)
            {
                return;
            }

            IStringRef descStingRef = strTable.CreateStringRef("", "", "");
            IStringRef VisName = strTable.CreateStringRef("", "", "Number of SDO");
            IParameter parNumberOfSdo;
            if (!paramSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                parNumberOfSdo = paramSet.AddParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS, VisName, descStingRef, AccessRight.ReadOnly, AccessRight.ReadWrite, ChannelType.NotMapable, "std:UINT", pSection);
            }
            else
            {
                parNumberOfSdo = paramSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
            }
            parNumberOfSdo.Value = SDOList.Count.ToString();

            UInt32 actparam = 0;
            for (Int32 i = 0; i < SDOList.Count; i++)
            {
                ODObject sdoItem = SDOList[i];
                // bReuseSections keeps a recreated parameter in the section it was in before.
                SaveSDOItem03050000(sdoItem, actparam, paramSet, pSection, true);
                actparam++;
            }
        }

        /// <summary>
        /// Writes, in order: SendBeforeConfig entries, generated general entries in their own
        /// section, generated PDO and safety entries in another, then the remaining user and
        /// CreateAll entries. SDOList ends up as exactly that sequence. Stored parameters beyond
        /// the new count are deleted, and the count parameter is set to the number written.
        /// </summary>
        private void GenerateAndSaveSDOs03050000()
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(device);
            List<ODObject> generalList = new List<ODObject>();
            List<ODObject> generatedImplicitSDOList = new List<ODObject>();
            List<ODObject> appListPostConfig = new List<ODObject>();
            Debug.Assert(con != null);
            if (con == null)
            {
                return;
            }

            bool implicitSDOPresent = false;
            foreach (ODObject item in SDOList)
            {
                if (item.eSDOType == SDOType.ImplicitSDO)
                {
                    implicitSDOPresent = true;
                    break;
                }
            }
            List<ODObject> refSDOs;
            if (implicitSDOPresent)
            {
                refSDOs = SDOList;
            }
            else
            {
                // Reloads with implicit entries so the factory receives them, then strips them
                // from SDOList so only user-side entries are rewritten alongside the fresh
                // generation.
                SDOList = LoadSDOFromConfig03050000(true, false);
                refSDOs = new List<ODObject>(SDOList);
                List<ODObject> impSDOs = new List<ODObject>();
                foreach (var item in SDOList)
                {
                    if (item.eSDOType == SDOType.ImplicitSDO)
                    {
                        impSDOs.Add(item);
                    }
                }
                foreach (var item in impSDOs)
                {
                    SDOList.Remove(item);
                }
            }

            // build up a list of SDOs from the different parameter groups
            ImplicitSDOFactory factory = new ImplicitSDOFactory(refSDOs);

            // general parameters
            CreateGeneralParams(factory, ref generalList);

            // mapping parameters
            CreateMappingParams(factory, ref generatedImplicitSDOList);

            // CANopen Safety SRDOs
            CreateSafetySRDOs(factory, ref generatedImplicitSDOList);

            IParameterSet2 paramSet = null;
            IStringTable strTable = null;
            try
            {
                paramSet = (IParameterSet2)con.HostParameterSet;
                strTable = paramSet.StringTable;
            }
            catch
            {
            }

            UpdateDownloadSDOVariable(con);
            UInt32 numberofSDOs = 0;
            // numberofPrevSDOs is an upper estimate of the new count, since SDOList may still hold
            // implicit entries. Stored offsets from there up to the old stored count are deleted
            // first, e.g. an old count of 20 with an estimate of 15 removes offsets 15 to 19.
            UInt32 numberofPrevSDOs = (UInt32)(generalList.Count + generatedImplicitSDOList.Count + SDOList.Count);
            if (con.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                String nrsdos = con.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS).Value;
                if (nrsdos != null && nrsdos != "")
                    UInt32.TryParse(nrsdos, out numberofSDOs);
            }

            for (UInt32 i = numberofPrevSDOs; i < numberofSDOs; i++)
            {
                long paramID = CANConstants.CAN_SDO_START_ADDRESS + i;
                if (con.HostParameterSet.Contains(paramID))
                {
                    con.HostParameterSet.RemoveParameter(paramID);
                }
                paramID = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                if (con.HostParameterSet.Contains(paramID))
                {
                    con.HostParameterSet.RemoveParameter(paramID);
                }
            }

            if (paramSet != null)
            {
                IParameterSection2 pSection1 = ParameterHelper.GetOrCreateSection(paramSet, null, "SDOs");

                if (pSection1 != null && strTable != null)
                {
                    IStringRef VisName;

                    IStringRef descStingRef = strTable.CreateStringRef("", "", "");

                    UInt32 actparam = 0;

                    Int32 sdoIndex = 0;
                    // The first pass removes implicit entries from SDOList in place, without
                    // advancing the index, and writes SendBeforeConfig entries so they come first.
                    while (sdoIndex < SDOList.Count)
                    {
                        ODObject sdoItem = SDOList[sdoIndex];
                        if (sdoItem.eSDOType == SDOType.ImplicitSDO)
                        {
                            SDOList.RemoveAt(sdoIndex);
                            continue;
                        }
                        if (sdoItem.eSDOType == SDOType.SendBeforeConfig)
                        {
                            appListPostConfig.Add(sdoItem);
                            SaveSDOItem03050000(sdoItem, actparam, paramSet, pSection1, false);
                            actparam++;
                        }
                        sdoIndex++;
                    }

                    // erzeugte SDOs
                    // 1. General parameter
                    IParameterSection2 generalParamSection = ParameterHelper.GetOrCreateSection(paramSet, pSection1, "General parameters");
                    if (generalParamSection != null)
                    {
                        for (int i = 0; i < generalList.Count; i++)
                        {
                            ODObject item = generalList[i];
                            appListPostConfig.Add(item);
                            SaveSDOItem03050000(item, actparam, paramSet, generalParamSection, false);
                            actparam++;
                        }
                    }

                    // 2. Mapping
                    IParameterSection2 mappingParamSection = ParameterHelper.GetOrCreateSection(paramSet, pSection1, "Mapping parameters");
                    if (mappingParamSection != null)
                    {
                        for (Int32 i = 0; i < generatedImplicitSDOList.Count; i++)
                        {
                            ODObject item = generatedImplicitSDOList[i];
                            appListPostConfig.Add(item);
                            SaveSDOItem03050000(item, actparam, paramSet, mappingParamSection, false);
                            actparam++;
                        }
                    }

                    // The second pass writes the rest of SDOList after the generated blocks,
                    // skipping the SendBeforeConfig entries already written.
                    for (Int32 i = 0; i < SDOList.Count; i++)
                    {
                        ODObject sdoItem = SDOList[i];
                        // Implicit and SendBefore are already done
                        if (sdoItem.eSDOType == SDOType.SendBeforeConfig) continue;
                        appListPostConfig.Add(sdoItem);
                        SaveSDOItem03050000(sdoItem, actparam, paramSet, pSection1, false);
                        actparam++;
                    }
                    // When implicit entries inflated the estimate, the offsets between the real
                    // count and the estimate are deleted too.
                    if (numberofPrevSDOs > actparam)
                    {
                        for (UInt32 i = actparam; i < numberofPrevSDOs; i++)
                        {
                            long paramID = CANConstants.CAN_SDO_START_ADDRESS + i;
                            if (con.HostParameterSet.Contains(paramID))
                            {
                                con.HostParameterSet.RemoveParameter(paramID);
                            }
                            paramID = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                            if (con.HostParameterSet.Contains(paramID))
                            {
                                con.HostParameterSet.RemoveParameter(paramID);
                            }
                        }
                    }

                    // n of SDOs.
                    IParameter parameter = paramSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
                    // The count parameter is created only if absent and always receives the number
                    // of entries actually written.
                    if (parameter == null)
                    {
                        VisName = strTable.CreateStringRef("", "", "Number of SDO");
                        if (!paramSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
                        {
                            parameter = paramSet.AddParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS, VisName, descStingRef, AccessRight.ReadOnly, AccessRight.ReadWrite, ChannelType.NotMapable, "std:UINT", pSection1);
                        }
                    }

                    if (parameter != null)
                    {
                        parameter.Value = actparam.ToString();
                    }

                    SDOList = appListPostConfig;
                }
            }
        }

        /// <summary>
        /// Rewrites a device's stored SDOs in the older layout. It loads with implicit entries
        /// using PreviousVersion's layout, erases that layout completely, and saves as 3.5.0.0. The
        /// helper is created without loading, so nothing is read in the device's current layout.
        /// </summary>
        public static void ConvertTo03050000(IDeviceObject deviceToModify, System.Version PreviousVersion)
        {
            SDOHelper sdohelper = new SDOHelper(deviceToModify, false, new EDSFileHelper(deviceToModify.MetaObject));

            sdohelper.LoadSDOFromConfig(true, false, PreviousVersion);
            sdohelper.EraseSDOs(false, PreviousVersion);
            sdohelper.SaveSDOToConfig(new System.Version(3, 5, 0, 0));
        }

        public static void ConvertTo03050100(IDeviceObject deviceToModify, System.Version PreviousVersion)
        {
            SDOHelper sdohelper = new SDOHelper(deviceToModify, false, new EDSFileHelper(deviceToModify.MetaObject));
            IConnector con = CANHelper.GetRemoteDeviceConnector(deviceToModify);
            sdohelper.LoadSDOFromConfig(true, false, PreviousVersion);

            if (PreviousVersion == new System.Version(3, 5, 0, 0))
            {
                // Infer create all SDO flags
                try
                {
                    IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    Boolean prevCreatesAllSDOsOnPOSTOP = false;
                    IParameter genOpt = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (genOpt != null && genOpt.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS))
                    {
                        prevCreatesAllSDOsOnPOSTOP = converterFromIEC.GetBoolean(genOpt.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value);
                    }
                    if (prevCreatesAllSDOsOnPOSTOP)
                    {
                        EDSFileHelper _helper = new EDSFileHelper(deviceToModify.MetaObject);

                        ObjectDictionary OD = null;

                        // Inference runs only when no entry is already marked CreateAll, so lists
                        // that carry the marker are left untouched.
                        Boolean hasCreateAll = false;
                        foreach (ODObject item in sdohelper.SDOList)
                        {
                            if (item.eSDOType == SDOType.CreateAllSDO)
                            {
                                hasCreateAll = true;
                                break;
                            }
                        }
                        if (!hasCreateAll)
                        {
                            if (_helper != null)
                            {
                                OD = _helper.CreateObjectDirectory();
                            }
                            foreach (ODObject sdo in sdohelper.SDOList)
                            {
                                if (sdo.eSDOType == SDOType.UserDefinedSDO)
                                {
                                    // Walks the dictionary entries of this index and stops at the
                                    // first entry with another index; a matching subindex ends the
                                    // search either way. Equal default text marks CreateAll at
                                    // once. Otherwise both literals are parsed and compared as
                                    // Int32, as REAL within _dEpsilon, or as UInt32, chosen by the
                                    // EDS entry's type; e.g. default 16#0A and value 10 match.
                                    ArrayList ar = OD.GetObject((int)sdo.uiIndex);
                                    if (ar != null)
                                    {
                                        foreach (ODObject oDObject in ar)
                                        {
                                            if (oDObject.uiIndex != sdo.uiIndex)
                                            {
                                                break;
                                            }

                                            if (oDObject.usSubIndex == sdo.usSubIndex)
                                            {
                                                if (oDObject.sDefault == sdo.sValue)
                                                {
                                                    sdo.eSDOType = SDOType.CreateAllSDO;
                                                    break;
                                                }
                                                try
                                                {
                                                    object defObj;
                                                    TypeClass defType;
                                                    converterFromIEC.GetLiteralValue(oDObject.sDefault, out defObj, out defType);
                                                    object valObj;
                                                    TypeClass valType;
                                                    converterFromIEC.GetLiteralValue(sdo.sValue, out valObj, out valType);
                                                    if (oDObject.IsSignedType)
                                                    {
                                                        Int32 def = System.Convert.ToInt32(defObj);
                                                        Int32 val = System.Convert.ToInt32(valObj);
                                                        if (def == val)
                                                        {
                                                            sdo.eSDOType = SDOType.CreateAllSDO;
                                                        }
                                                    }
                                                    else if (oDObject.eDataType == TypeClass.Real)
                                                    {
                                                        Single def = System.Convert.ToSingle(defObj);
                                                        Single val = System.Convert.ToSingle(valObj);
                                                        if (Math.Abs(def - val) < _dEpsilon)
                                                        {
                                                            sdo.eSDOType = SDOType.CreateAllSDO;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        UInt32 def = System.Convert.ToUInt32(defObj);
                                                        UInt32 val = System.Convert.ToUInt32(valObj);
                                                        if (def == val)
                                                        {
                                                            sdo.eSDOType = SDOType.CreateAllSDO;
                                                        }
                                                    }
                                                    break;
                                                }
                                                catch
                                                {
                                                    // A default or value that cannot be parsed leaves
                                                    // the entry user-defined.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            sdohelper.EraseSDOs(false, PreviousVersion);
            con.HostParameterSet.RemoveParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
            sdohelper.SaveSDOToConfig(new System.Version(3, 5, 1, 0));
        }

        public static void CreateAllSDOs(IDeviceObject deviceToModify, EDSFileHelper edsHelper, Boolean bCreateAllSDOs)
        {
            if (deviceToModify == null)
            {
                return;
            }

            if (edsHelper == null)
            {
                edsHelper = new EDSFileHelper(deviceToModify.MetaObject);
            }

            if (edsHelper == null)
            {
                return;
            }

            ObjectDictionary oD = edsHelper.CreateObjectDirectory();
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Loads with implicit entries included, so the save at the end writes them back
            // unchanged.
            SDOHelper sdoHelper = new SDOHelper(deviceToModify, true, true, false, edsHelper);

            if (bCreateAllSDOs)
            {
                HashSet<UInt32> manufacturerSDOIndices = new HashSet<UInt32>();
                HashSet<string> appSDOUniqueIDStrings = new HashSet<string>();

                if (oD == null)
                {
                    return;
                }

                foreach (ODObject item in sdoHelper.SDOList)
                {
                    // App-defined/user-defined SDOs
                    if (item.uiIndex >= 0x2000)
                    {
                        // Key is decimal index and subindex joined by an underscore, e.g. 0x2000:1
                        // gives "8192_1". The index set is a quick pre-check before the key
                        // lookup.
                        appSDOUniqueIDStrings.Add(item.uiIndex.ToString() + "_" + item.usSubIndex.ToString());
                        manufacturerSDOIndices.Add(item.uiIndex);
                    }
                }

                List<ODObject> embedded = GetCreateAllSDOList(oD);

                foreach (ODObject od in embedded)
                {
                    Boolean ignoreItem = false;
                    if (manufacturerSDOIndices.Contains(od.uiIndex))
                    {
                        ignoreItem = appSDOUniqueIDStrings.Contains(od.uiIndex.ToString() + "_" + od.usSubIndex.ToString());
                    }
                    if (!ignoreItem)
                    {
                        sdoHelper.SDOList.Add(od);
                    }
                }
            }
            else
            {
                Boolean bPresent = false;
                System.Version prev = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(deviceToModify));
                List<ODObject> deletedItems = new List<ODObject>();
                if (prev == new System.Version(3, 5, 0, 0))
                {
                    foreach (ODObject item in sdoHelper.SDOList)
                    {
                        if (item.eSDOType == SDOType.CreateAllSDO)
                        {
                            bPresent = true;
                            break;
                        }
                    }
                }
                else
                {
                    bPresent = true;
                }
                Int32 reFactor = 0;
                if (bPresent)
                {
                    foreach (ODObject item in sdoHelper.SDOList)
                    {
                        if (item.eSDOType == SDOType.CreateAllSDO)
                        {
                            reFactor--;
                        }
                        else
                        {
                            if (item.eSDOType == SDOType.UserDefinedSDO)
                            {
                                if (item.uiJumpLine != 0)
                                {
                                    item.uiJumpLine = (UInt32)(item.uiJumpLine + reFactor);
                                }
                            }
                            deletedItems.Add(item);
                        }
                    }
                }
                else
                {
                    if (oD == null)
                    {
                        return;
                    }
                    // The list assigned back collects the kept entries. Non-user entries are
                    // always kept. A user entry stays only when the EDS has an entry with its
                    // subindex and the values differ or cannot be compared. Entries equal to the
                    // default, and entries with no matching EDS subindex, are dropped.
                    foreach (ODObject item in sdoHelper.SDOList)
                    {
                        if (item.eSDOType != SDOType.UserDefinedSDO)
                        {
                            deletedItems.Add(item);
                            continue;
                        }
                        ArrayList ar = oD.GetObject((int)item.uiIndex);
                        if (ar != null)
                        {
                            foreach (ODObject oDObject in ar)
                            {
                                if (oDObject.usSubIndex == item.usSubIndex)
                                {
                                    if (oDObject.sDefault == item.sValue)
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        object defObj;
                                        TypeClass defType;
                                        converterFromIEC.GetLiteralValue(oDObject.sDefault, out defObj, out defType);
                                        object valObj;
                                        TypeClass valType;
                                        converterFromIEC.GetLiteralValue(item.sValue, out valObj, out valType);
                                        if (oDObject.IsSignedType)
                                        {
                                            Int32 def = System.Convert.ToInt32(defObj);
                                            Int32 val = System.Convert.ToInt32(valObj);
                                            if (def != val)
                                            {
                                                deletedItems.Add(item);
                                            }
                                        }
                                        else if (oDObject.eDataType == TypeClass.Real)
                                        {
                                            Single def = System.Convert.ToSingle(defObj);
                                            Single val = System.Convert.ToSingle(valObj);
                                            if (Math.Abs(def - val) > _dEpsilon)
                                            {
                                                deletedItems.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            UInt32 def = System.Convert.ToUInt32(defObj);
                                            UInt32 val = System.Convert.ToUInt32(valObj);
                                            if (def != val)
                                            {
                                                deletedItems.Add(item);
                                            }
                                        }
                                        break;
                                    }
                                    catch
                                    {
                                        deletedItems.Add(item);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                sdoHelper.SDOList = deletedItems;
            }
            sdoHelper.SaveSDOToConfig();
        }

        /// <summary>
        /// Collects writable manufacturer objects (index 0x2000 and above) from the dictionary that
        /// have 1-32 bits and a non-empty value, marking them CreateAll. Each per-index list is
        /// abandoned at its first entry below 0x2000. The returned objects are the dictionary's own
        /// instances, which this method modifies.
        /// </summary>
        public static List<ODObject> GetCreateAllSDOList(ObjectDictionary OD)
        {
            List<ODObject> list = new List<ODObject>();
            if (OD != null)
            {
                // Add all manufacturer SDOs
                foreach (object objectList in OD.ObjectList)
                {
                    foreach (ODObject oDObject in (ArrayList)objectList)
                    {
                        if (oDObject.uiIndex < 0x2000)
                        {
                            break;
                        }
                        if (oDObject.bIsWritable && oDObject.uiBitSize > 0 && oDObject.uiBitSize <= 32 && !String.IsNullOrEmpty(oDObject.sValue))
                        {
                            // Rounds the bit size up to whole bytes, e.g. 1 becomes 8 and 12
                            // becomes 16. This changes the ODObject held by the dictionary itself.
                            oDObject.uiBitSize = ((oDObject.uiBitSize + 7) / 8) * 8;
                            oDObject.eSDOType = SDOType.CreateAllSDO;
                            list.Add(oDObject);
                        }
                    }
                }
            }
            return list;
        }
    }
}
