/*
 * Holds one SRDO of a CANopen device and converts it between three forms: object dictionary
 * entries (communication, mapping and CRC objects), host parameter-set parameters, and a CRC-16
 * checksum. One constructor reads the dictionary objects. LoadSRDOFromConfig and the Load methods
 * read the parameter set. The Save methods write it back into nested "SRDOs" / "SRDO 0x…"
 * sections. Insert, delete and swap calls reassign each mapping's IO-channel parameter ID so the
 * IDs keep following list order. Two helpers move COB-IDs and timing values into ranges accepted
 * by CheckSRDO, using a shared COB-ID table or the bus task cycle time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parameter;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// The communication parameter lives at index &lt;&lt; 12, a companion parameter at that ID +
    /// 1, and the mapping array at (index + 128) &lt;&lt; 12. For index 0x1301 these are 0x1301000,
    /// 0x1301001 and 0x1381000.
    /// </summary>
    public class SRDO
	{
        /// <summary>
        /// Used when loading from the parameter set. It replaces the "16#101" default formula with
        /// an empty one. All other values come from later calls such as LoadCommSettingsFromConfig.
        /// </summary>
        public SRDO(Guid deviceGuid)
		{
            DeviceGuid = deviceGuid;
            COBID1Formula = string.Empty;
		}

        /// <summary>
        /// ReadComObj runs first because it sets CommObjectIndex and Name before any mapping is
        /// built with this SRDO as owner.
        /// </summary>
        public SRDO(Guid deviceGuid,ArrayList lComObj,ArrayList lMapObj,ODObject CRCObject,ObjectDictionary OD)
		{
            DeviceGuid = deviceGuid;
            ReadComObj(lComObj);
			ReadMappingObj(lMapObj,OD);
			ReadCRCObj(CRCObject);
		}
        #region properties

        public bool DownloadComSettings
        {
            get;
            private set;
        }
        public bool IsDirectionReadonly
        {
            get;
            private set;
        }
		public SrdoType Type
		{
			get;
			set;
		}
      
        /// <summary>
        /// An SRDO with no type, or with Enabled false, reports NONE whatever its Type is. The byte
        /// value of this enum is written to the "Direction" element and is also the first byte fed
        /// into CalcCRC.
        /// </summary>
        public InformationDirection Direction
        {
            get
            {
                if (Type == SrdoType.NO_TYPE || !Enabled)
                    return InformationDirection.NONE;
                else if (Type == SrdoType.RX)
                    return InformationDirection.RX;
                else
                    return InformationDirection.TX;
            }
        }
        public uint CommObjectIndex
        {
            get;
            set;
        }
        public ushort CRC
        {
            get;
            set;
        }
        /// <summary>
        /// Only a second name for DownloadComSettings. Disabling it also makes
        /// SaveCommSettingsToConfig mark the communication parameter as not downloaded.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return DownloadComSettings;
            }

            set
            {
                DownloadComSettings = value;
                
            }
        }

        public Guid DeviceGuid
        {
            get;
            set;
        }

        public bool IsRefreshTimeReadonly
        {
            get;
            private set;
        }

        public ushort RefreshTime
        {
            get;
            set;
        }

        /// <summary>
        /// Has no flag of its own. Loading an "SCT" element from the parameter set sets
        /// IsRefreshTimeReadonly, and this property reads that value.
        /// </summary>
        public bool IsSCTReadonly
        {
            get
            {
                return IsRefreshTimeReadonly;
            }
        }

        public ushort SCT
        {
            get;
            set;
        }

        public bool IgnoreCRCMismatch
        {
            get;
            set;
        }

        public bool IsSRVTReadOnly
        {
            get;
            private set;
        }

        public byte SRVT
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the COB-ID last read from or written to the "COBID1" element. COBID1 itself is
        /// recomputed from the formula on every read.
        /// </summary>
        public uint COBID1InConfig
        {
            get;
            private set;
        }

        /// <summary>
        /// Evaluates COBID1Formula against NodeID on every read. A formula that fails to parse is
        /// replaced by "16#0" as a side effect. The setter turns the value into a constant hex
        /// formula, so 0x103 becomes "16#103" and no longer depends on the node ID.
        /// </summary>
        public uint COBID1
        {
            get
            {
                uint uiCOBID;
                if (!COBIDFormulaParser.CalculateCOBID(NodeID, COBID1Formula, out uiCOBID))
                    COBID1Formula = "16#0";
                return uiCOBID;
            }
            set
            {
                COBID1Formula = "16#" + value.ToString("X");
            }

        }

        public bool IsCOBID1ReadOnly
        {
            get;
            private set;
        }

        /// <summary>
        /// Always the next identifier after COBID1, for example 0x103 gives 0x104. It has no setter
        /// and no formula of its own.
        /// </summary>
        public uint COBID2
        {
            get
            {
                return COBID1 + 1;
            }
        }

        /// <summary>
        /// Follows COBID1, because the two identifiers are always assigned as a pair.
        /// </summary>
        public bool IsCOBID2ReadOnly
        {
            get
            {
                return IsCOBID1ReadOnly;
            }
        }

        public string Name { get; set; } = "no Name";
        public bool IsRxSupported { get; private set; } = true;
        public bool IsTxSupported { get; private set; } = true;

        /// <summary>
        /// Counts only the plain object of each pair, not the inverse object. Example: plain
        /// objects of 8, 16 and 1 bits give 25.
        /// </summary>
        public uint BitDataLength
        {
            get
            {
                uint length=0;
                foreach (SRDOMapping mapping in MappingList)
                {
                    length+= mapping.PlainObject.uiLength;
                }
                return length;
            }
        }

        /// <summary>
        /// Rounds the bit count up to whole bytes: 25 bits gives (25 + 7) / 8 = 4, and 0 bits gives
        /// 0.
        /// </summary>
        public uint DataLength
        {
            get
            {
                return (BitDataLength + 7) / 8;
            }
        }

        public bool IsMappingReadOnly { get; private set; }

        public List<SRDOMapping> MappingList { get; set; } = new List<SRDOMapping>();

        public byte TransmissionType { get; set; } = 254; //Profile Specific

        public byte NodeID { get; set; } = 1;

        /// <summary>
        /// Parsed by COBIDFormulaParser in IEC-style hex notation. Only the COBID1 getter evaluates
        /// it.
        /// </summary>
        public string COBID1Formula { get; set; } = "16#101";

        public uint MaxPossibleMappings { get; private set; } = 64;

        #endregion
        #region methods

        /// <summary>
        /// The CRC covers, in this order: the direction byte; RefreshTime for TX or SCT otherwise;
        /// SRVT; COBID1; COBID2; the mapping entry count; and, for each pair, its sub-index
        /// followed by its mapping entry. The checksum is computed only and never stored. Equals
        /// uses it, while the CRC property holds the value read or loaded.
        /// </summary>
        public ushort CalcCRC()
        {

            CRC16 crc16 = new CRC16();
            crc16.AddData(new byte[] { (byte)Direction });

            if (Direction == InformationDirection.TX)
                crc16.AddData(BitConverter.GetBytes(RefreshTime)); //RefreshTime only for Tx
            else
                crc16.AddData(BitConverter.GetBytes(SCT)); //SCT for Rx


            crc16.AddData(new byte[] { SRVT }); //SRVT same in Tx/Rx 


            crc16.AddData(BitConverter.GetBytes(COBID1)); //Different in Tx/Rx

            crc16.AddData(BitConverter.GetBytes(COBID2)); //Different in Tx/Rx


            // The entry count counts plain and inverse entries separately. Three mappings give 6,
            // and the sub-indices that follow are 1,2 / 3,4 / 5,6.
            crc16.AddData(new byte[] { (byte)(MappingList.Count * 2) });

            for (byte i = 0; i < MappingList.Count; i++)
            {
                crc16.AddData(new byte[] { (byte)((i * 2) + 1) });
                crc16.AddData(BitConverter.GetBytes(MappingList[i].PlainObject.ODMappingEntry));
                crc16.AddData(new byte[] { (byte)((i * 2) + 2) });
                crc16.AddData(BitConverter.GetBytes(MappingList[i].InverseObject.ODMappingEntry));
            }

            return crc16.CRC;

        }

        /// <summary>
        /// Copies the dictionary-derived flags and the mapping limit from another instance, but
        /// none of its values. The flags are direction, refresh time, SRVT, COB-ID and mapping
        /// read-only, plus Tx support. IsRxSupported is not among the copied members.
        /// </summary>
        public void CloneEDSValues(SRDO fromSRDO)
        {

            this.IsDirectionReadonly = fromSRDO.IsDirectionReadonly;
            this.IsRefreshTimeReadonly = fromSRDO.IsRefreshTimeReadonly;

            IsSRVTReadOnly = fromSRDO.IsSRVTReadOnly;

            this.IsCOBID1ReadOnly = fromSRDO.IsCOBID1ReadOnly;

            this.IsMappingReadOnly = fromSRDO.IsMappingReadOnly;

            this.IsTxSupported = fromSRDO.IsTxSupported;

            this.MaxPossibleMappings = fromSRDO.MaxPossibleMappings;


        }

        /// <summary>
        /// Two SRDOs count as equal when they share the communication index and their computed CRCs
        /// match. Name, CRC property, IgnoreCRCMismatch and transmission type are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SRDO)
            {
                SRDO srdo = obj as SRDO;
                if (srdo.CommObjectIndex != this.CommObjectIndex)
                    return false;
                if (srdo.CalcCRC() != this.CalcCRC())
                    return false;
            }
            else
                return false;
         
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #region fix

        /// <summary>
        /// lAllCOBIDs maps each COB-ID to the SRDOs using it. This method only acts when CheckCOBID
        /// reports a problem. It then looks for the first odd identifier i from 0x101 to 0x17F
        /// where neither i nor i + 1 is a key. If no such pair exists, nothing changes.
        /// </summary>
        public void FixCOBIDErrors(SortedList<UInt32, List<SRDO>> lAllCOBIDs)
        {
            CheckSRDO checker = new CheckSRDO(this);
            checker.COBIDs = lAllCOBIDs;

            if (checker.CheckCOBID() != null)
            {
                for (uint i = 0x101; i <= 0x17F; i += 2)
                {
                    // Both candidate identifiers are looked up in the table before they are
                    // taken.
                    if (!lAllCOBIDs.ContainsKey(i) && !lAllCOBIDs.ContainsKey(i + 1))
                    {
                        // The old entries are removed while COBID1 and COBID2 still hold the
                        // previous pair. Doing this after the assignment would look up the new
                        // keys instead. The old keys stay in the table, possibly with empty lists.
                        if (lAllCOBIDs.ContainsKey(COBID1))
                            lAllCOBIDs[COBID1].Remove(this);
                        if (lAllCOBIDs.ContainsKey(COBID2))
                            lAllCOBIDs[COBID2].Remove(this);
                        // Example: if 0x101 and 0x102 are taken but 0x103 and 0x104 are not,
                        // COBID1 becomes 0x103 and COBID2 0x104. Both are added as new keys with
                        // lists that hold only this SRDO.
                        COBID1 = i;
                        List<SRDO> lsrdo = new List<SRDO>();
                        lsrdo.Add(this);
                        lAllCOBIDs.Add(COBID1, lsrdo);
                        lsrdo = new List<SRDO>();
                        lsrdo.Add(this);
                        lAllCOBIDs.Add(COBID2, lsrdo);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts refresh time, then SCT, then SRVT, because each later value is derived from the
        /// earlier ones. Any exception is swallowed, so values assigned before the throw stay as
        /// set.
        /// </summary>
        public void FixTimingErrors(long lBusTaskCycleTime)
        {
            CheckSRDO checker = new CheckSRDO(this);
            checker.BusCycleTime = lBusTaskCycleTime;
            try
            {
                #region RefreshTime

                if (checker.CheckRefreshTime() != null)
                {
                    if (lBusTaskCycleTime != 0) //set refreshTime in µs
                    {
                        if (RefreshTime == 0)
                            RefreshTime = 25;
                        // RefreshTime is multiplied by 1000 to share the unit of
                        // lBusTaskCycleTime, and the result is divided back. The upper bound 65535
                        // * 1000 keeps the result within a ushort after division.
                        RefreshTime = (ushort)(TimingCorrector.GetMatchingTime((long)(RefreshTime * 1000), lBusTaskCycleTime, 65535 * 1000) / 1000);
                    }
                    else
                        RefreshTime = 25;
                }
                #endregion

                if (lBusTaskCycleTime != 0) //set SCT in µs
                {
                    // Keeps SCT above the refresh time. RefreshTime 25 gives SCT 50, capped at
                    // 65535.
                    if (SCT <= RefreshTime || SCT == 0)
                        SCT = (ushort)Math.Min(2 * RefreshTime, 65535);
                    // If the checker still rejects SCT, it falls back to twice the cycle time in
                    // the same scaled unit. A cycle time of 40000 gives 80.
                    if (checker.CheckSCT() != null)
                        SCT = (ushort)Math.Min((2L * lBusTaskCycleTime / 1000), 65535);
                }
                else if (checker.CheckSCT() != null)
                    SCT = (ushort)Math.Min(RefreshTime * 2, 65535);

                #region SRVT

                if (checker.CheckSRVT() != null)
                    SRVT = (byte)Math.Min((0.4 * SCT), 255);

                #endregion

            }
            catch { }
        }

        #endregion
        #region private

        /// <summary>
        /// lComObj holds the sub-index objects of one communication object. Its first element
        /// supplies the group name and index. Case 2 uses the Type set by case 1, so the result
        /// depends on sub-index 1 coming before 2 in the list.
        /// </summary>
        void ReadComObj(ArrayList lComObj)
        {
            bool bCobid1ROCom = false;
            bool bCobid2ROCom = false;

            bool bSuportedServices = true;

            Name = ((ODObject)lComObj[0]).sGroupName;
            CommObjectIndex = ((ODObject)lComObj[0]).uiIndex;

            foreach (ODObject value in lComObj)
            {
                uint uiValue;
                switch (value.usSubIndex)
                {
                    case 1:
                        uiValue = value.GetUintValue(0);
                        // Values other than 0, 1 and 2 leave Type and DownloadComSettings
                        // unchanged.
                        if (uiValue == 0)
                        {
                            DownloadComSettings = false;
                            Type = SrdoType.NO_TYPE;
                        }
                        else if (uiValue == 1)
                        {
                            DownloadComSettings = true;
                            Type = SrdoType.TX;
                        }
                        else if (uiValue == 2)
                        {
                            DownloadComSettings = true;
                            Type = SrdoType.RX;
                        }
                        IsDirectionReadonly = value.bReadOnly;
                        break;
                    case 2:
                        uiValue = value.GetUintValue(0);
                        // The same object value means refresh time for TX and SCT for RX, and the
                        // other value is derived from it. RX 100 gives RefreshTime 50. TX values
                        // above 32767 wrap when doubled into a ushort; 40000 gives SCT 14464.
                        if (Type == SrdoType.TX)
                        {
                            RefreshTime = (ushort)uiValue;
                            SCT = (ushort)(RefreshTime * 2);
                        }
                        else if (Type == SrdoType.RX)
                        {
                            SCT = (ushort)uiValue;
                            RefreshTime = (ushort)(SCT / 2);
                        }
                        else
                        {
                            SCT = (ushort)uiValue;
                            RefreshTime = (ushort)uiValue;
                        }
                        IsRefreshTimeReadonly = value.bReadOnly;
                        break;
                    case 3:
                        // Only the presence of sub-index 3 matters for the supported-services flag
                        // checked after the loop.
                        bSuportedServices = false;
                        // uint.MaxValue works as a "no value" marker, so SRVT keeps its previous
                        // value when the object has none.
                        uiValue = value.GetUintValue(uint.MaxValue);
                        if (uiValue != uint.MaxValue)
                            SRVT = (byte)uiValue;
                        IsSRVTReadOnly = value.bReadOnly;
                        break;
                    case 4:
                        uiValue = value.GetUintValue(254);//Profile Specific 
                        TransmissionType = (byte)uiValue;
                        break;
                    case 5:
                        // The formula is only checked here, evaluated with node ID 1. The
                        // dictionary's own text is kept only when it parses.
                        var success = COBIDFormulaParser.CalculateCOBID(1, value.sValue, out uiValue);
                        if (!success)
                            COBID1Formula = "16#0";
                        else
                            COBID1Formula = value.sValue;

                        bCobid1ROCom = value.bReadOnly;
                        break;
                    case 6:
                        bCobid2ROCom = value.bReadOnly;
                        break;
                }
            }
            // A single flag covers both identifiers, and IsCOBID2ReadOnly reads it.
            IsCOBID1ReadOnly = bCobid1ROCom | bCobid2ROCom;//if one is readonly, the other one is readonly as well (COBID2==COBID1+1)

            // Reading COBID1 evaluates the formula. Any write below replaces the formula with a
            // fixed hex value.
            uint CobID = COBID1;
            if (CobID != 0)
            {
                // An even identifier is moved to the next odd one, for example 0x102 becomes
                // 0x103, so the pair starts on an odd value.
                if (CobID % 2 == 0)
                    COBID1 += 1;
                // The range test uses the value read before the increment. 0x17F passes, while
                // 0x180 or 0x100 is replaced by 0x101.
                if (CobID < 0x101 || CobID > 0x17F)
                    COBID1 = 0x101; // 64 safety pdos are defined by 11bit cobids, 0x101 is the lowest possible one

            }
            if (bSuportedServices)
                IsRxSupported = false; //spec says (old variant), that rx SDOs are only supported if all services are explicitly defined
        }
        void ReadCRCObj(ODObject CRCObject)
        {
            // A missing value gives CRC 0.
            CRC = (ushort)CRCObject.GetUintValue(0);
        }
        /// <summary>
        /// Sub-index 0 supplies the entry count, but only when it is the first element. Otherwise
        /// the count stays 0 and no mapping is read. An odd count is treated as invalid and skips
        /// reading entirely, because entries come in plain/inverse pairs.
        /// </summary>
        void ReadMappingObj(ArrayList lMapObj, ObjectDictionary OD)
        {
            uint uiCounter = 0;
            if (((ODObject)lMapObj[0]).usSubIndex == 0)
            {
                uiCounter = ((ODObject)lMapObj[0]).GetUintValue(0);
                IsMappingReadOnly = ((ODObject)lMapObj[0]).bReadOnly;
            }
            if (uiCounter % 2 == 0)
            {
                ushort iLastValidIndex = 0;
                List<ODObject> lMapObjValid = new List<ODObject>();
                // Only sub-indices 1, 2, 3 … without a gap are kept. With sub-indices 1, 2, 3, 5,
                // the scan stops at 5 and keeps three entries.
                foreach (ODObject value in lMapObj)
                {
                    if (value.usSubIndex != 0)
                    {
                        if (iLastValidIndex + 1 != value.usSubIndex)
                            break;
                        iLastValidIndex = value.usSubIndex;
                        lMapObjValid.Add(value);
                    }
                }
                // Example: a count of 4 with three valid entries gives 3. The pair at 0/1 is read,
                // then i = 2 stops because entry 3 does not exist.
                uiCounter = (uint)Math.Min(lMapObjValid.Count, uiCounter);
                for (int i = 0; i < uiCounter; i += 2)
                {
                    if ((i + 1) >= lMapObjValid.Count)
                        break;
                    SRDOMapping srdoMapping = new SRDOMapping(this);
                    //Plain
                    PDOMapping plainObj = new PDOMapping();
                    plainObj.ODMappingEntry = lMapObjValid[i].GetUintValue(0);
                    // The packed mapping entry is split into index and sub-index by PDOMapping.
                    // Those two values are then looked up in the dictionary to find a name and
                    // data type.
                    ODObject mapProperty = OD.GetObject((int)plainObj.uiIndex, (byte)plainObj.usSubIndex);
                    if (mapProperty != null)
                    {
                        plainObj.stName = mapProperty.sName;
                        string datatype;
                        // Safety data types are replaced by the name CheckSafetyDataType returns.
                        // If the plain object is not in the dictionary, Datatype is left unset
                        // here.
                        if (SRDOHelper.CheckSafetyDataType(mapProperty.sDataType,out datatype))
                            srdoMapping.Datatype = datatype;
                        else
                            srdoMapping.Datatype = mapProperty.sDataType;
                    }
                    else
                        plainObj.stName = "Unknown Object";
                    //Inv
                    PDOMapping invObj = new PDOMapping();
                    invObj.ODMappingEntry = lMapObjValid[i + 1].GetUintValue(0);
                    mapProperty = OD.GetObject((int)invObj.uiIndex, (byte)invObj.usSubIndex);
                    if (mapProperty != null)
                    {
                        invObj.stName = mapProperty.sName;
                    }
                    else
                        invObj.stName = "Unknown Object";

                    srdoMapping.PlainObject = plainObj;
                    srdoMapping.InverseObject = invObj;

                    MappingList.Add(srdoMapping);
                }
            }
            // An empty mapping is never treated as read-only, so mappings can still be added.
            if (MappingList.Count == 0)
                IsMappingReadOnly = false;
        }

        #endregion
        #region Config

        /// <summary>
        /// Returns null when no communication parameter exists for the index. For index 0x1301 the
        /// parameter ID checked is 0x1301000.
        /// </summary>
        public static SRDO LoadSRDOFromConfig(IConnector con, uint uiCommIndex)
        {
            SRDO retSRDO = null;
            long lCommParamID = (long)(uiCommIndex << 12); //comm settings are either at a subsub level - index 1 or 2 of the parameter object

            if (con.HostParameterSet.Contains(lCommParamID)) // signalizes, that this object was saved - pdos are optional and not saved in config, if they are not used
            {
                retSRDO = new SRDO(((IObject)con.GetDeviceObject()).MetaObject.ObjectGuid);
                retSRDO.LoadCommSettingsFromConfig(lCommParamID, con);
                retSRDO.LoadMappingsFromConfig(con);
            }
            return retSRDO;
        }

        public void DeleteFromConfig(IConnector conToModify)
        {
            // Removes the communication parameter, its companion at ID + 1, the mapping array and
            // every mapping's IO-channel parameter. The in-memory SRDO itself is not changed.
            long lCommParamID = (CommObjectIndex << 12);
            conToModify.HostParameterSet.RemoveParameter(lCommParamID);
            conToModify.HostParameterSet.RemoveParameter(lCommParamID + 1);
            lCommParamID = (CommObjectIndex + 128) << 12;
            conToModify.HostParameterSet.RemoveParameter(lCommParamID); //delete the mapping as well, because we dont save it if the object does not exist anymore
            foreach (SRDOMapping mapping in MappingList)
            {
                conToModify.HostParameterSet.RemoveParameter(mapping.IoChannelParamID);
            }
        }

        /// <summary>
        /// Does nothing for a mapping that is not in MappingList. Otherwise it removes that
        /// mapping's IO-channel parameter and moves each later parameter down to the ID of the one
        /// before it.
        /// </summary>
        public void DeleteMapping(IConnector conToModify, SRDOMapping mapping)
        {
            int iPosToDelete = MappingList.IndexOf(mapping);
			if (iPosToDelete == -1)
				return;
            long currID = mapping.IoChannelParamID;
            if (conToModify.HostParameterSet.Contains(currID))
                conToModify.HostParameterSet.RemoveParameter(currID);
            long overwriteID = currID;
            iPosToDelete += 1;
            // Example with four mappings, deleting the second: the third parameter takes the
            // second's ID and the fourth takes the third's. The shift stops at the first later
            // mapping without a parameter.
            for (; iPosToDelete < MappingList.Count; iPosToDelete++)
            {
                long newOverwriteId = MappingList[iPosToDelete].IoChannelParamID;
                var param = conToModify.HostParameterSet.GetParameter(newOverwriteId) as IParameter10;
                if (param == null)
                    break;
                param.SetParameterId(overwriteID);
                overwriteID = newOverwriteId;
            }
            MappingList.Remove(mapping);

            // Saving rebuilds the mapping array from the shortened list and deletes IO channels
            // from the new count upward.
            SaveMappingsToConfig(conToModify, this.IsMappingReadOnly);
        }

        public void DeleteOrphanedIoChannels(IConnector conToModify)
        {
            // Slots run from the current mapping count up to 63, that is 64 possible mappings. The
            // loop stops at the first slot without a parameter, so any slots after a gap are kept.
            for (int i = MappingList.Count; i <= 63; i++)//delete all io channels, that do not belong to an existing mapping
            {
                long lIoChannelParamID = SRDOMapping.GetIoChannelParamID(CommObjectIndex, i);
                if (!conToModify.HostParameterSet.Contains(lIoChannelParamID))
                    break;
                conToModify.HostParameterSet.RemoveParameter(lIoChannelParamID);
            }
        }

        /// <summary>
        /// A position at or past the end simply appends. Otherwise each IO-channel parameter from
        /// the last one down to iPosition moves one slot up, starting with the slot at Count.
        /// </summary>
        public void InsertMapping(IConnector conToModify, int iPosition, SRDOMapping mapping)
        {
            if (iPosition >= MappingList.Count)
            {
                MappingList.Add(mapping);
            }
            else
            {
                long freeID = SRDOMapping.GetIoChannelParamID(CommObjectIndex, MappingList.Count);
                // The loop runs backwards so that each target ID has already been vacated.
                // Inserting at 1 into three mappings moves slot 2 to 3, then slot 1 to 2, leaving
                // slot 1 for the new mapping.
                for (int i = MappingList.Count - 1; i >= iPosition; i--)
                {
                    long overwriteID = MappingList[i].IoChannelParamID;
                    var param = conToModify.HostParameterSet.GetParameter(overwriteID) as IParameter10;
                    if (param != null)
                    {
                        param.SetParameterId(freeID);
                    }
                    freeID = overwriteID;
                }
                MappingList.Insert(iPosition, mapping);
            }
            SaveMappingsToConfig(conToModify, this.IsMappingReadOnly);
        }

        /// <summary>
        /// Reads values in this order: node ID, then name and index, then the comma-separated
        /// UserComment, whose last "TX" or "RX" wins. After that come the sub-elements. A nonzero
        /// "Direction" element overrides the type taken from the comment. Read-only flags follow
        /// the whole parameter's access right, not each element's.
        /// </summary>
        public void LoadCommSettingsFromConfig(long lParamID, IConnector con)
        {
            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            NodeID = (byte)CANConfigurationManager.GetNodeID(con.GetDeviceObject());
            var param = con.HostParameterSet.GetParameter(lParamID);
            Name = param.VisibleName;
            CommObjectIndex = (uint)(lParamID >> 12);
            Type = SrdoType.NO_TYPE;
            string[] strTypes = param.UserComment.Split(',');
            foreach (string s in strTypes)
            {
                if (s == "TX")
                    Type = SrdoType.TX;
                else if (s == "RX")
                    Type = SrdoType.RX;
            }
            object value;
            TypeClass iectype;
            foreach (IDataElement8 subElement in param.SubElements)
            {

                switch (subElement.Identifier)
                {

                    case "COBID1":
                        converter.GetInteger(subElement.Value, out value, out iectype);
                        COBID1InConfig = Convert.ToUInt32(value);
                        // Assigning COBID1 turns the stored number into a constant hex formula.
                        // The companion parameter read below may then restore the real formula.
                        COBID1 = COBID1InConfig;
                        IsCOBID1ReadOnly = (param.GetAccessRight(false) == AccessRight.Read);
                        break;
                    case "RefreshTime":
                        converter.GetInteger(subElement.Value, out value, out iectype);
                        RefreshTime = System.Convert.ToUInt16(value);
                        IsRefreshTimeReadonly = (param.GetAccessRight(false) == AccessRight.Read);
                        break;
                    case "SCT":
                        converter.GetInteger(subElement.Value, out value, out iectype);
                        SCT = System.Convert.ToUInt16(value);
                        // SCT has no flag of its own; IsSCTReadonly mirrors IsRefreshTimeReadonly.
                        IsRefreshTimeReadonly = (param.GetAccessRight(false) == AccessRight.Read);
                        break;                       
                    case "SRVT":
                        converter.GetInteger(subElement.Value, out value, out iectype);
                        SRVT = System.Convert.ToByte(value);
                        IsSRVTReadOnly = (param.GetAccessRight(false) == AccessRight.Read);
                        break;
                    case "Direction":
                        converter.GetInteger(subElement.Value, out value, out iectype);
                        InformationDirection dir = (InformationDirection)System.Convert.ToByte(value);
                        // Direction 0 disables the SRDO but leaves Type as read from the comment.
                        this.DownloadComSettings = (byte)dir > 0;
                        if (dir == InformationDirection.TX)
                            Type = SrdoType.TX;
                        else if (dir == InformationDirection.RX)
                            Type = SrdoType.RX;
                        IsDirectionReadonly = (param.GetAccessRight(false) == AccessRight.Read);
                        break;
                    case "CRC":
                        converter.GetInteger(subElement.Value, out value, out iectype);
                        CRC = Convert.ToUInt16(value);
                        break;
          

                }
            }

            // Without the companion parameter the method stops early. IgnoreCRCMismatch and the
            // constant formula set above then stay as they are.
            param = con.HostParameterSet.GetParameter(lParamID + 1);
            if (param == null)
                return;
            foreach (IDataElement8 subElement in param.SubElements)
            {
                switch (subElement.Identifier)
                {
                    case "IgnoreCRCMismatch":
                        IgnoreCRCMismatch = converter.GetBoolean(subElement.Value);
                        break;
                    case "COBID1Formula":
                        COBID1Formula = converter.GetSingleByteString(subElement.Value);
                        break;
                }

            }
        }

        /// <summary>
        /// Elements are read in pairs, plain at i and inverse at i + 1. Each mapping is added to
        /// MappingList before it loads its values.
        /// </summary>
        public void LoadMappingsFromConfig(IConnector con)
        {
            IsMappingReadOnly = false; //resetting the value, because we could override it from a formerly loaded SRDOs mapping           
            long lMapParamID = (this.CommObjectIndex + 128) << 12;
            var param = con.HostParameterSet.GetParameter(lMapParamID) as IParameter10;
            if (param != null)
            {
                IsMappingReadOnly = (param.GetAccessRight(false) == AccessRight.Read);
                for (int i = 0; i < param.SubElements.Count; i += 2) //insert mapping. each mapping has mapping and inverse mapping
                {
                    SRDOMapping mapping = new SRDOMapping(this);
                    MappingList.Add(mapping);
                    mapping.LoadFromConfig(con, param.SubElements[i] as IDataElement8, param.SubElements[i + 1] as IDataElement8);
                }
            }
        }

		/// <summary>
		/// Both parameters are created when missing and placed in the section "SRDOs" / "SRDO
		/// 0x1301" for index 0x1301. If the converter is unavailable, only the sections are
		/// created.
		/// </summary>
		public void SaveCommSettingsToConfig(IConnector conToModify)
		{
            IParameterSection2 section = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, null, "SRDOs");
			string sSectionName = "SRDO 0x" + CommObjectIndex.ToString("X");
			section = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, section, sSectionName);


            var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal) as IConverterToIEC3;
			if (converter != null)
			{
                long commID = CommObjectIndex << 12;
                IParameter10 param = conToModify.HostParameterSet.GetParameter(commID) as IParameter10;
				if (param == null)
				{
					param = conToModify.HostParameterSet.AddParameter(commID, Name, 
						AccessRight.Read, AccessRight.ReadWrite, 
						ChannelType.None, "localTypes:Struct_SRDOCommunicationParameter") as IParameter10;
				}
                if (param != null)
                {
                    // This comment is the one LoadCommSettingsFromConfig splits to recover the
                    // type.
                    switch (this.Type)
                    {
                        case SrdoType.RX: param.UserComment = "RX"; break;
                        case SrdoType.TX: param.UserComment = "TX"; break;
                        case SrdoType.NO_TYPE: param.UserComment = string.Empty; break;
                    }
                    foreach (IDataElement8 subElement in param.SubElements) //COBIDs and SRDO Config parameters are only read from ReadCommSettings
                    {
                        switch (subElement.Identifier)
                        {
                            case "COBID1":
                                uint uiCOBId1 = COBID1;
                                AccessRight acr1 = IsCOBID1ReadOnly ? AccessRight.Read : AccessRight.ReadWrite;
                                subElement.SetAccessRight(false, acr1);
                                subElement.Value = converter.GetInteger(uiCOBId1, TypeClass.DWord);
                                // Remembers the COB-ID that was just written, so COBID1InConfig
                                // matches the stored value.
                                COBID1InConfig=uiCOBId1;
                                break;
                            case "COBID2":
                                AccessRight acr2 = IsCOBID2ReadOnly ? AccessRight.Read : AccessRight.ReadWrite;
                                subElement.SetAccessRight(false, acr2);
                                subElement.Value = converter.GetInteger(COBID2, TypeClass.DWord);
                                break;
                            case "RefreshTime":
                                AccessRight acr3 = IsRefreshTimeReadonly ? AccessRight.Read : AccessRight.ReadWrite;
                                subElement.SetAccessRight(false, acr3);
                                subElement.Value = converter.GetInteger(RefreshTime, TypeClass.UInt);
                                break;
                            case "SCT":
                                AccessRight acr8 = IsSCTReadonly ? AccessRight.Read : AccessRight.ReadWrite;
                                subElement.SetAccessRight(false, acr8);
                                subElement.Value = converter.GetInteger(SCT, TypeClass.UInt);
                                break;
                            case "SRVT":
                                AccessRight acr4 = IsSRVTReadOnly ? AccessRight.Read : AccessRight.ReadWrite;
                                subElement.SetAccessRight(false, acr4);
                                subElement.Value = converter.GetInteger(SRVT, TypeClass.Byte);
                                break;
                            case "Direction":
                                AccessRight acr5 = IsDirectionReadonly ? AccessRight.Read : AccessRight.ReadWrite;
                                subElement.SetAccessRight(false, acr5);
                                subElement.Value = converter.GetInteger((byte)Direction, TypeClass.Byte);
                                break;
                            case "CRC":
                                subElement.SetAccessRight(false, AccessRight.ReadWrite);
                                subElement.SetAccessRight(true, AccessRight.Read);
                                subElement.Value = converter.GetInteger(CRC, TypeClass.Word);
                                break;
                            case "CRCSubIndex":
                                subElement.SetAccessRight(false, AccessRight.Read);
                                subElement.SetAccessRight(true, AccessRight.Read);
                                // Index 0x1301 gives CRC sub-index 1.
                                subElement.Value = converter.GetInteger(CommObjectIndex - 0x1300, TypeClass.Byte);
                                break;
                            case "Length":
                                subElement.SetAccessRight(false, AccessRight.Read);
                                subElement.SetAccessRight(true, AccessRight.Read);
                                // Length is the byte length derived from the plain objects' bit
                                // lengths.
                                subElement.Value = converter.GetInteger(this.DataLength, TypeClass.Byte);
                                break;
                        }
                    }
                    // A disabled SRDO keeps its parameter but it is not downloaded.
                    param.SetDownload(this.DownloadComSettings);
                    if (section != null)
                    {
                        param.MoveToSection(section);
                    }
                }

                // The companion parameter holds IgnoreCRCMismatch and the COB-ID formula. Download
                // is always turned off for it.
                commID += 1;//config param for optional comm settings in highest subsubindex
                param = conToModify.HostParameterSet.GetParameter(commID) as IParameter10;
                if (param == null)
                {
                    param = conToModify.HostParameterSet.AddParameter(commID, Name,  AccessRight.Read, AccessRight.ReadWrite,ChannelType.None, "localTypes:Struct_SRDOInfo") as IParameter10;
                }
                if (param != null)
                {
                    foreach (IDataElement8 subElement in param.SubElements)
                    {
                        switch (subElement.Identifier)
                        {
                            case "IgnoreCRCMismatch": subElement.Value = converter.GetBoolean(this.IgnoreCRCMismatch); break;
                            case "COBID1Formula": subElement.Value = converter.GetSingleByteString(COBID1Formula,true);break;
                       
                        }
                    }
                    param.SetDownload(false);
                    if (section != null)
                    {
                        param.MoveToSection(section);
                    }
                }
			}
		}

		/// <summary>
		/// The mapping array is always deleted and rebuilt from MappingList. Mappings whose
		/// Datatype is null are dropped first. With no mappings left, no array is created, and
		/// orphan removal starts at slot 0.
		/// </summary>
		public void SaveMappingsToConfig(IConnector conToModify, bool bReadOnly)
		{
            IParameterSection2 section = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, null, "SRDOs");
            string sSectionName = "SRDO 0x" + CommObjectIndex.ToString("X");
            section = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, section, sSectionName);

            long lMapId = (CommObjectIndex + 128) << 12;
            conToModify.HostParameterSet.RemoveParameter(lMapId);
            MappingList.RemoveAll(mapping => mapping.Datatype == null);//datatype is calculated in loading
            if (MappingList.Count > 0)
            {
                AccessRight mapAcr = bReadOnly ? AccessRight.Read : AccessRight.ReadWrite;
                string mapDescr = String.Format("SRDO {0} Mapping", CommObjectIndex - 0x1300);
                // Each mapping takes two array elements, so three mappings give ARRAY[0..5].
                // Elements 2i and 2i + 1 receive the plain and inverse entries.
                var mapDatatype = String.Format("localTypes:ARRAY[0..{0}] of " + CANConstants.CAN_STRUCT_PDO_MAPPING, (MappingList.Count * 2) - 1);
                var ma = conToModify.HostParameterSet.AddParameter(lMapId, mapDescr, AccessRight.Read, mapAcr, ChannelType.None, mapDatatype) as IParameter10;
                if (ma != null)
                {
                    ma.SetDownload(false);
                    for (uint i = 0; i < MappingList.Count; i++)
                    {
                        var mapping = this.MappingList[(int)i];
                        mapping.SaveToConfig(conToModify, ma.SubElements[(int)(i * 2)], ma.SubElements[(int)(i * 2) + 1]);
                        // Each IO channel is saved with the current Direction, so a direction
                        // change only reaches the channels when mappings are saved again.
                        mapping.SaveIoChannel(this.Direction, conToModify);
                    }
                    ma.MoveToSection(section);
                }
            }
            this.DeleteOrphanedIoChannels(conToModify);
		}

		/// <summary>
		/// Writes communication settings before mappings. Either part can also be saved on its own.
		/// </summary>
		public void SaveToConfig(IConnector conToModify)
		{
			SaveCommSettingsToConfig(conToModify);
			SaveMappingsToConfig(conToModify, IsMappingReadOnly);			
		}

        /// <summary>
        /// The IDs are swapped in three steps through lId1 + 16, so that the two parameters never
        /// share an ID. If either parameter is missing, neither the list nor the parameter set
        /// changes.
        /// </summary>
        public void SwapMappings(IConnector conToModify, SRDOMapping mapping1, SRDOMapping mapping2)
        {
            long lId1 = mapping1.IoChannelParamID;
            long lId2 = mapping2.IoChannelParamID;
            int iIndex1 = mapping1.SRDOMappingIndex;
            int iIndex2 = mapping2.SRDOMappingIndex;
            long iFreeId = (lId1 + 16);
            var param1 = conToModify.HostParameterSet.GetParameter(lId1) as IParameter10;
            var param2 = conToModify.HostParameterSet.GetParameter(lId2) as IParameter10;
            if (param1 != null && param2 != null)
            {
                param1.SetParameterId(iFreeId);
                param2.SetParameterId(lId1);
                param1.SetParameterId(lId2);
                // Each mapping's stored SRDOMappingIndex picks the list slot it trades with the
                // other.
                MappingList[iIndex1] = mapping2;
                MappingList[iIndex2] = mapping1;
                SaveMappingsToConfig(conToModify, this.IsMappingReadOnly);
            }

        }
		#endregion
		#endregion
	}
}
