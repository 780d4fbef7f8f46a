/*
 * Keeps a device's list of safety I/O ranges and converts it between three forms: the
 * SAFEIORANGES_ID array parameter on a connector, the SRDO mappings, and range array objects in
 * the object dictionary. ReadConfig rebuilds the list from the parameter and links each range to
 * the SRDOs that already map its plain and inverse indices. SaveSafeConfig writes the list back to
 * the parameter. SaveUnsafeConfig first rebuilds the SRDO mappings from the list, filling the
 * pending save and delete lists and the SRDOInfo field, then applies everything to the OD.
 * SaveToOD therefore depends on CreateSRDOMappings having run just before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety
{
    /// <summary>
    /// This class is for managing all the savefety IO ranges for a device
    /// </summary>
    public partial class SafetyIoRangeHelper
    {
        #region Public Fields
        /// <summary>
        /// List of Saftey IO Ranges
        /// </summary>
        public List<SafetyIoRange> IoRanges;
        #endregion
        #region Private Fields

        /// <summary>
        /// List of SRDOs which have To be saved in the OD
        /// because the configuration has changed
        /// </summary>
        List<SRDOObject> _lSRDOsToSave;

        /// <summary>
        /// List of SRDOs which have to be deleted 
        /// before new ones are written to OD
        /// because the configuration has changed
        /// </summary>
        List<SRDOObject> _lSRDOsToDelete;

        /// <summary>
        /// The connector parameters of the device
        /// </summary>
        readonly SafetyCANSlaveParameter _slaveParams;

        /// <summary>
        /// information about SRDOs and there mappings
        /// </summary>
        SRDOInfo _srdoInfo;
        #endregion

        #region Constructor
        /// <summary>
        /// The range list starts empty; ReadConfig or callers editing IoRanges fill it.
        /// </summary>
        public SafetyIoRangeHelper(SafetyCANSlaveParameter slaveParams)
        {
            _slaveParams = slaveParams;
            this.IoRanges = new List<SafetyIoRange>();
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Check if the object is already defined in a Safety IO Range
        /// </summary>
        /// <param name="uiIndex"></param>
        /// <returns></returns>
        public bool CheckObjectExisting(uint uiIndex)
        {
            // Returns true when any range uses uiIndex as its plain or its inverse object index; a
            // null list yields false.
            return (this.IoRanges?.Exists(item => (item.uiIndex == uiIndex || item.uiInverseIndex == uiIndex))) ?? false;
        }
        /// <summary>
        /// Set the configuration of the Safety IO ranges from the Connector
        /// </summary>
        /// <param name="con"></param>
        public void ReadConfig(IConnector con)
        {
            // The OD comes from the slave parameters, not from con, which supplies only the range
            // parameter. The list is cleared first, so if the parameter is missing the list stays
            // empty.
            CANObjectDictionary config = _slaveParams.OD;
            IoRanges.Clear();

            SRDOInfo srdoInfo = new SRDOInfo(config);

            // Each sub-element of the array parameter is one range struct, laid out as
            // SaveToConnector writes it.
            if (con.HostParameterSet.GetParameter((long)CANopenSafetyConstants.SAFEIORANGES_ID) is IDataElement parRoot)
            {
                foreach (IDataElement param in parRoot.SubElements)
                {
                    // Fields missing from a struct keep these defaults: empty strings, zero count
                    // and indices, and no forced new SRDO. Unknown identifiers are ignored by the
                    // switch.
                    string stName = string.Empty;
                    string stDataType = string.Empty;
                    int nCount = 0;
                    bool bNewSRDO = false;
                    uint uiMainIndex = 0;
                    uint uiInverseIndex = 0;

                    foreach (IDataElement elem in param.SubElements)
                    {
                        switch (elem.Identifier)
                        {
                            case "RangeName":
                                stName = CANSlaveParameter.conFromIEC.GetSingleByteString(elem.Value);
                                break;
                            case "DataType":
                                stDataType = CANSlaveParameter.conFromIEC.GetSingleByteString(elem.Value);
                                break;
                            case "Count":
                                CANSlaveParameter.conFromIEC.GetInteger(elem.Value, out object val, out TypeClass type);
                                nCount = Convert.ToInt32(val);
                                break;
                            case "ForceNewSRDO":
                                bNewSRDO = CANSlaveParameter.conFromIEC.GetBoolean(elem.Value);
                                break;
                            case "PlainObjectIndex":
                                CANSlaveParameter.conFromIEC.GetInteger(elem.Value, out val, out type);
                                uiMainIndex = Convert.ToUInt32(val);
                                break;
                            case "InverseObjectIndex":
                                CANSlaveParameter.conFromIEC.GetInteger(elem.Value, out val, out type);
                                uiInverseIndex = Convert.ToUInt32(val);
                                break;
                            default:
                                break;
                        }
                    }
                    SafetyIoRange SRDO = new SafetyIoRange(stName, stDataType)
                    {
                        nCount = nCount,
                        bForceNewTelegram = bNewSRDO,
                        uiIndex = uiMainIndex,
                        uiInverseIndex = uiInverseIndex
                    };

                    // Links the range to every SRDO that, together with its mapping object, is
                    // owned by the safe I/O ranges and has at least one mapping whose plain and
                    // inverse indices both match the range.
                    foreach (SRDOObject obj in srdoInfo.lSRDOList.Values)
                    {
                        if (obj.eOwner == ObjectOwner.SafeIORange && obj.MappingObject.Owner == ObjectOwner.SafeIORange)
                        {
                            foreach (SRDOMapping mapping in obj.lMappings)
                            {
                                if (mapping.MappingPlainObject.uiMappedIndex == SRDO.uiIndex && mapping.MappingInverseObject.uiMappedIndex == SRDO.uiInverseIndex)
                                {
                                    SRDO.lSrdos.Add(obj);
                                    var dir = config.GetSRDODirection(obj.uiIndex);
                                    // An RX SRDO makes the range an Output and any other direction
                                    // makes it an Input, the reverse of the choice GenerateSRDOs
                                    // makes when it creates SRDOs.
                                    SRDO.IOType = (dir == InformationDirection.RX) ? IoRangeType.Output : IoRangeType.Input;
                                    // The break ends only the mapping scan, so each SRDO is added
                                    // once. Later matching SRDOs are still added, and the last
                                    // match decides IOType.
                                    break;
                                }
                            }
                        }
                    }

                    IoRanges.Add(SRDO);
                }
            }
        }
    /// <summary>
    /// Save the Safety IO ranges in the System Connector
    /// </summary>
    /// <param name="conToModify"></param>
        /// <summary>
        /// Writes the ranges into the array parameter SAFEIORANGES_ID of the safe connector, one element each, as
        /// ReadConfig reads them back; the parameter is made anew with as many elements as there are ranges.
        /// </summary>
        private void SaveToConnector(IConnector conToModify)
        {
            IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
            // The old parameter is always removed, so with an empty list the connector ends up
            // with no range parameter at all.
            if (conToModify.HostParameterSet.Contains(CANopenSafetyConstants.SAFEIORANGES_ID))
                conToModify.HostParameterSet.RemoveParameter(CANopenSafetyConstants.SAFEIORANGES_ID);
            if (IoRanges.Count == 0)
                return;
            // The array type is sized from the list; for example, three ranges give ARRAY [0..2]
            // of the safe range struct type. The new elements are filled in below.
            IParameter param = conToModify.HostParameterSet.AddParameter(CANopenSafetyConstants.SAFEIORANGES_ID, "SafeIoRanges", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None,
                "std:ARRAY [0.." + (IoRanges.Count - 1) + "] OF " + CANopenSafetyConstants.DATATYPE_NAMESPACE + ":" + CANopenSafetyConstants.SAFEIORANGE_TYPE);
            // The SubElements bound keeps the loop from indexing past the created array if it has
            // fewer elements than there are ranges.
            for (int i = 0; i < IoRanges.Count && i < param.SubElements.Count; i++)
            {
                // Values are passed as IEC text: names and data types go through the single-byte
                // string converter, the flag through the boolean converter, and numbers as decimal
                // strings.
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    { CANopenSafetyConstants.STRUCT_SAFEIORANGE_RANGENAME, conv.GetSingleByteString(IoRanges[i].stRangeName ?? string.Empty) },
                    { CANopenSafetyConstants.STRUCT_SAFEIORANGE_DATATYPE, conv.GetSingleByteString(IoRanges[i].stDatatype ?? string.Empty) },
                    { CANopenSafetyConstants.STRUCT_SAFEIORANGE_COUNT, IoRanges[i].nCount.ToString() },
                    { CANopenSafetyConstants.STRUCT_SAFEIORANGE_FORCENEWSRDO, conv.GetBoolean(IoRanges[i].bForceNewTelegram) },
                    { CANopenSafetyConstants.STRUCT_SAFEIORANGE_PLAINOBJECTINDEX, IoRanges[i].uiIndex.ToString() },
                    { CANopenSafetyConstants.STRUCT_SAFEIORANGE_INVERSEOBJECTINDEX, IoRanges[i].uiInverseIndex.ToString() }
                };
                foreach (IDataElement elem in param.SubElements[i].SubElements)
                {
                    // Struct members that have no entry in the dictionary keep the value the new
                    // parameter gave them.
                    if (values.ContainsKey(elem.Identifier))
                        elem.Value = values[elem.Identifier];
                }
            }
        }

        public void SaveSafeConfig(IConnector conToModify)
        {
            SaveToConnector(conToModify);
        }

        /// <summary>
        /// Save the Safety IO range in the OD
        /// </summary>
        public void SaveUnsafeConfig()
        {
            // The order matters, because CreateSRDOMappings fills the save and delete lists and
            // the SRDOInfo that SaveToOD consumes.
            CreateSRDOMappings();
            SaveToOD();
        }
        #endregion

        #region Private Methods

        private void CreateSRDOMappings()
        {
            CANObjectDictionary config = _slaveParams.OD;
            _lSRDOsToSave = new List<SRDOObject>();
            _lSRDOsToDelete = new List<SRDOObject>();

            // A fresh SRDOInfo is read from the current OD, so the mappings are rebuilt each time
            // instead of being edited in place.
            _srdoInfo = new SRDOInfo(config);


            // Only SRDOs owned by the safe I/O ranges are rebuilt; all other SRDOs stay in
            // lSRDOList untouched.
            var list = _srdoInfo.lSRDOList.ToList().FindAll(item => item.Value.eOwner == ObjectOwner.SafeIORange);
            // TX SRDOs form the reuse pool for Input ranges, because GenerateSRDOs gives Input
            // ranges TX SRDOs.
            var lRXObjects = list.FindAll(item => item.Value.AllowedInformationDirection == InformationDirection.TX).Select(item => item.Value).ToList();

            // Pool SRDOs leave lSRDOList and lose their mappings; GenerateSRDOs puts back those it
            // reuses, with fresh mappings.
            lRXObjects.ForEach(item => _srdoInfo.lSRDOList.Remove(item.uiIndex));

            lRXObjects.ForEach((srdoObj) => { srdoObj.lMappings.Clear(); });

            GenerateSRDOs(IoRangeType.Input, lRXObjects);

            // GenerateSRDOs removes each reused SRDO from this same list, so only SRDOs no longer
            // needed are queued for deletion. For example, four old TX SRDOs with inputs that need
            // only two leave two to delete.
            _lSRDOsToDelete.AddRange(lRXObjects);

            // The same steps follow for RX SRDOs, which form the pool for Output ranges.
            var lTXObjects = list.FindAll(item => item.Value.AllowedInformationDirection == InformationDirection.RX).Select(item => item.Value).ToList();

            lTXObjects.ForEach(item => _srdoInfo.lSRDOList.Remove(item.uiIndex));

            lTXObjects.ForEach((srdoObj)=> { srdoObj.lMappings.Clear(); });

            GenerateSRDOs(IoRangeType.Output, lTXObjects);

            _lSRDOsToDelete.AddRange(lTXObjects);
        }

        private void GenerateSRDOs(IoRangeType eRangeType, List<SRDOObject> lPreviousSRDOs)
        {
            // curSRDO carries over from one range to the next of the same type, so consecutive
            // ranges are packed into a shared SRDO unless a range forces a new one.
            SRDOObject curSRDO = null;
            foreach (SafetyIoRange range in IoRanges)
            {
                if (range.IOType == eRangeType)
                {
                    if (range.bForceNewTelegram)
                    {
                        curSRDO = null;
                    }

                    // When the plain and inverse objects share one index, their entries alternate
                    // within that single array.
                    bool bShareSRDo = range.uiIndex == range.uiInverseIndex;
                    uint uiSignalBitSize = ConfigHelper.GetSizeOfDataType(range.stDatatype);

                    // Subindices restart at 1 for every range, even when the range continues an
                    // SRDO started by an earlier range.
                    byte iMappingSubIndexPlain = 1;
                    byte iMappingSubIndexInverse = 1;

                    for (int i = 0; i < range.nCount; i++)
                    {
                        // The current SRDO is closed when 8 minus its uiByteSize is below the
                        // signal size. For example, uiByteSize 6 and size 4 give 2 < 4, so a new
                        // SRDO is taken.
                        if (curSRDO != null && ((8 - curSRDO.uiByteSize) < (uiSignalBitSize)))
                        {
                            curSRDO = null;
                        }
                        if (curSRDO == null)
                        {
                            // SRDOs from the pool are reused first and keep their index and
                            // settings; only when the pool is empty is a new SRDO created with
                            // default settings.
                            if (lPreviousSRDOs.Count > 0)
                            {
                                curSRDO = lPreviousSRDOs[0];
                                lPreviousSRDOs.Remove(curSRDO);
                            }
                            else
                            {
                                uint uiSRDOIndex = _srdoInfo.GetNextFreeSRDOIdx();
                                curSRDO = new SRDOObject { uiIndex = uiSRDOIndex };
                                curSRDO.SetDefaultSettings(_slaveParams.Database);
                                curSRDO.eOwner = ObjectOwner.SafeIORange;
                                // Input ranges get TX SRDOs and Output ranges get RX SRDOs.
                                curSRDO.InformationDirection = (eRangeType == IoRangeType.Input) ? InformationDirection.TX : InformationDirection.RX;
                                curSRDO.AllowedInformationDirection = curSRDO.InformationDirection;
                                curSRDO.RefreshTimeSCT = (ushort)((curSRDO.InformationDirection == InformationDirection.RX) ? 50 : 25); //50ms for RX SRDOs and 25ms for TX SRDOs by default
                            }
                            // Each SRDO, whether reused or new, goes back into lSRDOList and is
                            // queued for saving once, at the moment it becomes current.
                            _srdoInfo.lSRDOList.Add(curSRDO.uiIndex, curSRDO);
                            _lSRDOsToSave.Add(curSRDO);
                        }
                        // Each signal gets one SRDO mapping that holds a plain entry and its
                        // inverse entry.
                        SRDOMapping mapping = new SRDOMapping(curSRDO);

                        // The size from GetSizeOfDataType is multiplied by 8 for byBitSize, so a
                        // size of 2 becomes 16.
                        PDOMappingEntry item = new PDOMappingEntry
                        {
                            eOwner = ObjectOwner.SafeIORange,
                            uiMappedIndex = range.uiIndex,
                            byMappedSubIdx = iMappingSubIndexPlain++,
                            byBitSize = (byte)(uiSignalBitSize * 8)
                        };
                        // Shared-index trace: plain takes subindex 1 and inverse 2, then plain 3
                        // and inverse 4, matching the subindices SaveObjects creates.
                        if (bShareSRDo)
                        {
                            iMappingSubIndexInverse = iMappingSubIndexPlain;
                            iMappingSubIndexPlain++;
                        }
                        // The inverse entry copies the plain one and differs only in its index and
                        // subindex.
                        PDOMappingEntry inverseItem = item.Clone() as PDOMappingEntry;

                        if (inverseItem != null)
                        {
                            inverseItem.uiMappedIndex = range.uiInverseIndex;
                            inverseItem.byMappedSubIdx = iMappingSubIndexInverse++;

                            mapping.MappingPlainObject = item;
                            mapping.MappingInverseObject = inverseItem;
                        }
                        curSRDO.lMappings.Add(mapping);
                    }
                }
            }
        }
        #region save in OD
        /// <summary>
        /// Save the data to the OD
        /// </summary>
        private void SaveObjects()
        {
            CANObjectDictionary config = _slaveParams.OD;
            List<IODObject> lODObjectsToRemove = new List<IODObject>();

            //remove all Objects in Safe I/O range from old config
            foreach (IODObject obj in config)
            {
                // All safe-range objects at 0x2000 and above are removed and rebuilt from the
                // list. They are collected first so the OD is not changed while it is being
                // enumerated.
                if ( (obj.Owner == ObjectOwner.SafeIORange) && obj.Index >= 0x2000)
                {
                    lODObjectsToRemove.Add(obj);
                }
            }

            foreach (IODObject obj in lODObjectsToRemove)
            {
                config.RemoveObject(obj.Index);
            }

            //Add new Objects from current configuration
            foreach (SafetyIoRange range in this.IoRanges)
            {
                IStructuredObject objectType = config.AddStructuredObject(range.stRangeName, range.uiIndex, ObjectTypes.ARRAY, ObjectOwner.SafeIORange);
                ISimpleObject indexObject = objectType.SubObjectList.AddSubObject(0x00, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
                IStructuredObject objectTypeInverse;

                // With separate indices each array gets nCount entries. With a shared index one
                // array holds both, so Number of Entries is nCount * 2; for example, 3 signals
                // give 6.
                if (range.uiIndex != range.uiInverseIndex)
                {
                    objectTypeInverse = config.AddStructuredObject("Inverse " + range.stRangeName, range.uiInverseIndex, ObjectTypes.ARRAY, ObjectOwner.SafeIORange);
                    ISimpleObject indexObjectInverse = objectTypeInverse.SubObjectList.AddSubObject(0x00, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
                    indexObjectInverse.DefaultValue = EDSHelper.ConvertStringAsHex((uint)range.nCount, 2);
                    indexObject.DefaultValue = EDSHelper.ConvertStringAsHex((uint)range.nCount, 2);
                }
                else
                {
                    indexObject.DefaultValue = EDSHelper.ConvertStringAsHex((uint)(range.nCount * 2), 2);
                    objectTypeInverse = objectType;
                }
                // Only the built-in OD data type is needed here; the two size outputs are
                // discarded.
                ConfigHelper.GetDataType(range.stDatatype, out DataTypes enBuildInType, out ulong _, out ulong _);
                IoChannelSection section = new IoChannelSection();
                StringBuilder sb = new StringBuilder("Safe ");
                if (range.IOType == IoRangeType.Input)
                {
                    sb.Append("Tx ");
                }
                else
                {
                    sb.Append("Rx ");
                }
                // For example, an Input range at index 0x6000 named Speed gets the section name
                // "Safe Tx IoRange 16#6000: Speed".
                sb.Append("IoRange 16#" + range.uiIndex.ToString("X") + ": " + range.stRangeName);

                section.Name = sb.ToString();
                section.Description = "16#" + range.uiIndex.ToString("X");

                AccessTypes enAccessType;

                // Input ranges are read-only in the OD and Output ranges are read-write.
                if (range.IOType == IoRangeType.Input)
                {
                    enAccessType = AccessTypes.ACCESS_RO;
                }
                else
                {
                    enAccessType = AccessTypes.ACCESS_RW;
                }

                byte bySubIndex = 1;
                byte bySubIndexInverse = 1;

                for (int i = 0; i < range.nCount; i++)
                {
                    // Signals are numbered from 1, giving Speed_1, Speed_2 and so on, with
                    // matching Inverse_Speed_1 entries.
                    string signalName = string.Format("{0}_{1}", range.stRangeName, i + 1);
                    ISimpleObject item = objectType.SubObjectList.AddSubObject(bySubIndex, signalName, ObjectTypes.VAR, enBuildInType, enAccessType);
                    // The channel type is the opposite of the range type: an Input range gets an
                    // Output channel and an Output range an Input channel. Only plain signals get
                    // channels.
                    item.CreateDefaultIoChannel((range.IOType == IoRangeType.Input) ? ChannelType.Output : ChannelType.Input, true);
                    item.IoChannelDescription.Section = section;
                    bySubIndex++;
                    // This uses the same alternating subindex scheme as GenerateSRDOs for a shared
                    // index.
                    if (range.uiIndex == range.uiInverseIndex)
                    {
                        bySubIndexInverse = bySubIndex;
                        bySubIndex++;
                    }
                    objectTypeInverse.SubObjectList.AddSubObject(bySubIndexInverse, "Inverse_" + signalName, ObjectTypes.VAR, enBuildInType, enAccessType);
                    bySubIndexInverse++;
                }
            }
        }
        /// <summary>
        /// save the data to the device
        /// </summary>
        private void SaveToOD()
        {
            // Leftover SRDOs are deleted before the kept and new ones are written. The
            // config-valid and CRC objects are updated only after the SRDO set is final.
            _lSRDOsToDelete.ForEach(srdo => srdo.DeleteSRDO(_slaveParams.OD));
            _lSRDOsToDelete.Clear();
            _lSRDOsToSave.ForEach(srdo => srdo.SaveToOD(_slaveParams.OD, _slaveParams.Database));
            _lSRDOsToSave.Clear();
            _srdoInfo.UpdateConfigValidObject(_slaveParams.Database);
            _srdoInfo.UpdateCRCObject();

            // The range array objects are rebuilt last, after the SRDOs.
            SaveObjects();
        }



        #endregion
        #endregion
    }
}
