/*
 * Keeps an editable copy of one CANopen PDO: the communication record at uiIndex, the mapping
 * record at uiIndex + 0x200, and a list of PDOMappingEntry values, one per mapping subindex.
 * ReadFromOD fills the fields from a CANObjectDictionary, and GetErrors checks them. SaveToOD
 * deletes both records from the dictionary and rebuilds them, from a CODB_Database template when
 * one is returned and by hand otherwise. It then asks every entry to write itself back.
 * SetDefaultSettings needs uiIndex set first; it reuses ReadFromOD on a temporary dictionary built
 * from the database, or falls back to built-in defaults.
 */
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.PDOErrors;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.CANopenErrors;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.CANopenErrors.GeneralCANopenErrors;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public class PDOObject : ICloneable
    {
        public uint uiIndex { get; set; }

        public string ComObjName { get; set; } = String.Empty;

        public string MappingObjName { get; set; } = String.Empty;

        public IStructuredObject ComObj { get; set; }

        public PDOCOBID COBID { get; set; } = new PDOCOBID();

        /// <summary>
        /// 0xFF is also what SetDefaultSettings writes on every path that does not return early, so
        /// a new PDO starts with this transmission type.
        /// </summary>
        public byte byTransmissionType { get; set; } = 0xFF;

        public uint uiInhibitTime { get; set; }

        /// <summary>
        /// For a TPDO, this flag and EventTimeSupported decide the highest communication subindex
        /// SaveToOD writes; for an RPDO they do not matter there, because SaveToOD always stops at
        /// subindex 2.
        /// </summary>
        public bool InhibitTimeSupported { get; set; } = true;

        public uint uiEventTime { get; set; }

        public bool EventTimeSupported { get; set; } = true;

        /// <summary>
        /// The PDO kind is derived only from the index range: 0x1400–0x15FF is RPDO and
        /// 0x1800–0x19FF is TPDO. Any other index throws, and that includes the first step of
        /// SaveToOD.
        /// </summary>
        public PdoType Type
        {
            get
            {
                if (this.uiIndex >= 0x1400 && this.uiIndex <= 0x15FF)
                {  // PDOs
                    return PdoType.RPDO;
                }
                if (this.uiIndex >= 0x1800 && this.uiIndex <= 0x19FF)
                {  // PDOs
                    return PdoType.TPDO;
                }

                throw new InvalidOperationException("PDOObject.PDOType: Invalid uiIndex.");
            }
        }

        public IStructuredObject MappingObject { get; set; }

        /// <summary>
        /// List position is the mapping subindex minus one, because SaveToOD writes entry i at
        /// subindex i + 1, so reordering the list reorders the mapping record.
        /// </summary>
        public List<PDOMappingEntry> lMappings = new List<PDOMappingEntry>();

        public ObjectOwner eOwner;

        /// <summary>
        /// Each entry is rounded up to whole bytes before summing. For bit sizes 1, 8 and 12:
        /// (1+7)/8 = 1, (8+7)/8 = 1, (12+7)/8 = 2, giving 4.
        /// </summary>
        public uint uiByteSize
        {
            get
            {
                uint ret = 0;
                foreach (var mapping in this.lMappings)
                {
                    ret += (uint)(((uint)mapping.byBitSize + 7) / 8);
                }
                return ret;
            }
        }

        /// <summary>
        /// Collects the errors of every mapping entry in list order. It then adds one
        /// PDOErrorLength when the rounded byte total exceeds 8, so a PDO can report several errors
        /// at once.
        /// </summary>
        public LList<ICANError> GetErrors(int nProjectHandle, Guid slaveGuid)
        {
            LList<ICANError> errors = new LList<ICANError>();
            foreach (var mapping in this.lMappings) errors.AddRange(mapping.GetErrors(nProjectHandle, slaveGuid, this));
            if (this.uiByteSize > 8) errors.Add(new PDOErrorLength(nProjectHandle, slaveGuid, this));
            return errors;
        }

        /// <summary>
        /// Reads the whole PDO config (Comm and Mapping) with the passed index to the internal memory.
        /// </summary>
        /// <param name="OD">OD</param>
        /// <param name="uiIndex">PDO Index</param>
        /// <returns>success</returns>
        public bool ReadFromOD(CANObjectDictionary OD, uint uiIndex)
        {
            // Any exception while reading is swallowed and reported as false, leaving whatever
            // fields were already assigned in place.
            try
            {
                this.uiIndex = uiIndex;
                // uiIndex is stored before this lookup, so a failed read still leaves the object
                // pointing at the requested index.
                this.ComObj = OD.GetObject(uiIndex) as IStructuredObject;

                if (this.ComObj == null) return false;

                this.ComObjName = this.ComObj.ParameterName;
                this.eOwner = ComObj.Owner;

                // The mapping record is optional. For a TPDO at 0x1800 it is looked up at 0x1A00,
                // and when it is absent lMappings stays empty and MappingObjName keeps its old
                // value.
                this.MappingObject = OD.GetObject(uiIndex + 0x200) as IStructuredObject;
                // A fresh list is created so that reading twice does not append duplicates to
                // earlier entries.
                this.lMappings = new List<PDOMappingEntry>();
                if (this.MappingObject != null)
                {
                    this.MappingObjName = this.MappingObject.ParameterName;
                    foreach (ISimpleObject sub in this.MappingObject.SubObjectList)
                    {
                        // Subindex 0 holds the entry count, not a mapping, so only subindexes 1
                        // and up become entries, in the order the sub-object list yields them.
                        if (sub.SubIndex != 0)
                        {
                            PDOMappingEntry mapping = new PDOMappingEntry();
                            mapping.ReadFromOD(OD, sub);
                            this.lMappings.Add(mapping);
                        }
                    }
                }

                bool isFormula;
                // isFormula marks a node-ID-relative COB-ID; SaveToOD writes such a value back
                // with a "$NODEID+" prefix.
                this.COBID.uiCOBID = ODValueConverter.GetUIntValue(this.ComObj.SubObjectList[1], 0, out isFormula);
                this.COBID.bIsFormula = isFormula;
                this.byTransmissionType = (byte)ODValueConverter.GetUIntValue(this.ComObj.SubObjectList[2], 0);

                // Support is inferred from whether subindex 3 or 5 exists. A missing subindex sets
                // the time to 0 rather than leaving an older value.
                this.InhibitTimeSupported = this.ComObj.SubObjectList.Contains(3);
                if (this.InhibitTimeSupported) this.uiInhibitTime = ODValueConverter.GetUIntValue(this.ComObj.SubObjectList[3], 0);
                else this.uiInhibitTime = 0;

                this.EventTimeSupported = this.ComObj.SubObjectList.Contains(5);
                if (this.EventTimeSupported) this.uiEventTime = ODValueConverter.GetUIntValue(this.ComObj.SubObjectList[5], 0);
                else this.uiEventTime = 0;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removing an object that is not in the dictionary must not stop a save, so any exception
        /// here is ignored and ComObj is cleared either way.
        /// </summary>
        public void DeleteCOMObject(CANObjectDictionary OD)
        {
            try
            {
                OD.RemoveObject(this.uiIndex);
            }
            catch
            {

            }
            this.ComObj = null;
        }

        /// <summary>
        /// Same pattern as DeleteCOMObject, for the mapping record at uiIndex + 0x200.
        /// </summary>
        public void DeleteMappingObjects(CANObjectDictionary OD)
        {
            try
            {
                OD.RemoveObject(uiIndex + 0x200);
            }
            catch 
            {

            }
            this.MappingObject = null;
        }

        /// <summary>
        /// There is no catch here, so exceptions reach the caller, but the finally block always
        /// ends the update that BeginUpdate opened. On a normal run the method returns true.
        /// </summary>
        public bool SaveToOD(CANObjectDictionary OD, CODB_Database database)
        {
            try
            {
                OD.BeginUpdate();


                // Example: a TPDO with EventTimeSupported false and InhibitTimeSupported true gets
                // 3, so subindexes 0–3 are written and Number of Entries becomes 0x3.
                uint uiHighestSub;
                if (this.Type == PdoType.RPDO) uiHighestSub = 2u;
                else
                {
                    if (this.EventTimeSupported) uiHighestSub = 5u;
                    else if (this.InhibitTimeSupported) uiHighestSub = 3u;
                    else uiHighestSub = 2u;
                }

                // Both records are removed first, and ComObj is set to null. Without a database
                // template, the code below therefore builds a new record instead of reusing the
                // removed one.
                this.DeleteCOMObject(OD);
                this.DeleteMappingObjects(OD);

                if (database != null)
                {
                    this.ComObj = database.CreateCODBObject(this.uiIndex, -1, this.eOwner, false) as IStructuredObject;
                }

                if (this.ComObj != null)
                {
                    // The template may carry more subindexes than this PDO uses; those above
                    // uiHighestSub are dropped before the record is added.
                    this.ComObj.SubObjectList.RemoveAll(subobj => subobj.SubIndex > uiHighestSub);
                    OD.AddObject(this.ComObj);
                }
                else
                {
                    string stParameterName;
                    if (this.Type == PdoType.RPDO)
                    {
                        // The generated number counts from 1, as in 0x1400 − 0x13FF = 1 for the
                        // first RPDO. The name is replaced by ComObjName a few lines below in
                        // every case.
                        stParameterName = $"Receive PDO Communication Parameter {(this.uiIndex - 0x13FF).ToString()}";
                        uiHighestSub = 2;
                    }
                    else
                    {
                        stParameterName = $"Transmit PDO Communication Parameter {(this.uiIndex - 0x17FF).ToString()}";
                        if (this.EventTimeSupported) uiHighestSub = 5;
                        else if (this.InhibitTimeSupported) uiHighestSub = 3;
                        else uiHighestSub = 2;
                    }

                    this.ComObj = OD.AddStructuredObject(stParameterName, this.uiIndex,
                        ObjectTypes.RECORD, this.eOwner);
                }
                this.ComObj.ParameterName = this.ComObjName;

                ISimpleObject simpleObj;
                // 0: Number of Entries
                if (!this.ComObj.SubObjectList.Contains(0))
                {
                    simpleObj = this.ComObj.SubObjectList.AddSubObject(0, "Number of Entries", ObjectTypes.VAR,
                        DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO);
                    simpleObj.ObjectRange = new ObjectLimits("0x2", "0x5");
                }
                else simpleObj = this.ComObj.SubObjectList[0];
                // Number of Entries equals the highest subindex written, in hex, for example 5
                // becomes "0x5".
                simpleObj.DefaultValue = "0x" + uiHighestSub.ToString("X");

                // 1: COB-ID
                if (!this.ComObj.SubObjectList.Contains(1))
                {
                    simpleObj = this.ComObj.SubObjectList.AddSubObject(1, "COB-ID", ObjectTypes.VAR,
                        DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW);
                }
                else simpleObj = this.ComObj.SubObjectList[1];
                simpleObj.DefaultValue = "0x" + this.COBID.uiCOBID.ToString("X");
                // Example: uiCOBID 0x180 with bIsFormula set is stored as "$NODEID+0x180".
                if (this.COBID.bIsFormula) simpleObj.DefaultValue = "$NODEID+" + simpleObj.DefaultValue;

                // 2: Transmission Type
                if (!this.ComObj.SubObjectList.Contains(2))
                {
                    simpleObj = this.ComObj.SubObjectList.AddSubObject(2, "Transmission Type", ObjectTypes.VAR,
                        DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW);
                    simpleObj.ObjectRange = new ObjectLimits("0x0", "0xFF");
                }
                else simpleObj = this.ComObj.SubObjectList[2];
                simpleObj.DefaultValue = EDSHelper.ConvertStringAsHex(this.byTransmissionType, 2);

                // Subindex 3 is written only above 2, subindex 4 only above 3, and subindex 5 only
                // above 4. An event timer therefore always brings the inhibit time and a reserved
                // subindex 4 of 0x0 with it.
                if (uiHighestSub > 2)
                {
                    // 3: Inhibit Time
                    if (!this.ComObj.SubObjectList.Contains(3))
                    {
                        simpleObj = this.ComObj.SubObjectList.AddSubObject(3, "Inhibit Time", ObjectTypes.VAR,
                            DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW);
                    }
                    else simpleObj = this.ComObj.SubObjectList[3];
                    simpleObj.DefaultValue = "0x" + this.uiInhibitTime.ToString("X");
                }

                if (uiHighestSub > 3)
                {
                    // 4: Reserved
                    if (!this.ComObj.SubObjectList.Contains(4))
                    {
                        simpleObj = this.ComObj.SubObjectList.AddSubObject(4, "Reserved", ObjectTypes.VAR,
                            DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW);
                    }
                    else simpleObj = this.ComObj.SubObjectList[4];
                    simpleObj.DefaultValue = "0x0";
                }

                if (uiHighestSub > 4)
                {
                    // 5: Event Timer
                    if (!this.ComObj.SubObjectList.Contains(5))
                    {
                        simpleObj = this.ComObj.SubObjectList.AddSubObject(5, "Event Timer", ObjectTypes.VAR,
                            DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW);
                    }
                    else simpleObj = this.ComObj.SubObjectList[5];
                    simpleObj.DefaultValue = "0x" + this.uiEventTime.ToString("X");
                }

                // The mapping record is rebuilt with only subindex 0, then gets its stored name
                // back. Each entry's own SaveToOD adds its subindex.
                this.MappingObject = PDOMappingEntry.CreatePDOMappingObject(OD, database, this.uiIndex + 0x0200, this.eOwner);
                this.MappingObject.ParameterName = this.MappingObjName;
                for (int i = 0; i < this.lMappings.Count; i++)
                {
                    this.lMappings[i].SaveToOD(OD, database, this.uiIndex + 0x0200, (byte)(i + 1));
                }

                return true;
            }
            finally
            {
                OD.EndUpdate();
            }
        }

        /// <summary>
        /// Resets the PDO to the defaults for the current uiIndex. A database template is read
        /// through ReadFromOD, and its mapping entries are then cleared, so the PDO starts with no
        /// mappings either way.
        /// </summary>
        public void SetDefaultSettings(CODB_Database database)
        {
            this.COBID = new PDOCOBID();

            if (database != null)
            {
                try
                {
                    // A separate dictionary is used so the template can go through ReadFromOD
                    // without touching the real object dictionary.
                    CANObjectDictionary tmpOD = new CANObjectDictionary();

                    var comobj = database.CreateCODBObject(this.uiIndex, -1, ObjectOwner.User, false) as IStructuredObject;
                    // A missing template makes the read below fail, so the built-in defaults are
                    // applied instead.
                    if (comobj != null) tmpOD.AddObject(comobj);

                    var mappingobj = database.CreateCODBObject(this.uiIndex + 0x0200, -1, ObjectOwner.User, true) as IStructuredObject;
                    tmpOD.AddObject(mappingobj);

                    bool ret = this.ReadFromOD(tmpOD, this.uiIndex);

                    if (ret)
                    {
                        tmpOD.RemoveObject(comobj.Index);
                        if (mappingobj != null)
                        {
                            tmpOD.RemoveObject(mappingobj.Index);
                        }

                        this.lMappings.Clear();
                        return;
                    }
                }
                catch { }
            }

            // Built-in defaults: only the first four PDOs of each kind get an enabled COB-ID, and
            // every later one gets 0 with formula and enable turned off.
            this.ComObj = null;
            if (this.uiIndex >= 0x1400 && this.uiIndex <= 0x15FF)
            {
                uint uiPDO = this.uiIndex - 0x1400;
                this.ComObjName = "Receive PDO Communication Parameter";
                this.MappingObjName = "RPDO Mapping Parameter";
                this.COBID.bIsFormula = true;
                this.COBID.b29BitFrame = false;
                // RPDO bases are 0x200, 0x300, 0x400 and 0x500 relative to the node ID. For
                // example, index 0x1402 gives uiPDO 2 and COB-ID 0x400, saved as "$NODEID+0x400".
                switch (uiPDO)
                {
                    case 0:
                        this.COBID.uiCOBID = 0x200;
                        this.COBID.bEnabled = true;
                        break;
                    case 1:
                        this.COBID.uiCOBID = 0x300;
                        this.COBID.bEnabled = true;
                        break;
                    case 2:
                        this.COBID.uiCOBID = 0x400;
                        this.COBID.bEnabled = true;
                        break;
                    case 3:
                        this.COBID.uiCOBID = 0x500;
                        this.COBID.bEnabled = true;
                        break;
                    default:
                        this.COBID.uiCOBID = 0;
                        this.COBID.bIsFormula = false;
                        this.COBID.bEnabled = false;
                        break;
                }
                // RPDOs get neither time, which matches SaveToOD always writing an RPDO only up to
                // subindex 2.
                this.EventTimeSupported = false;
                this.uiEventTime = 0;
                this.InhibitTimeSupported = false;
                this.uiInhibitTime = 0;
            }
            else if (this.uiIndex >= 0x1800 && this.uiIndex <= 0x19FF)
            {
                uint uiPDO = this.uiIndex - 0x1800;
                this.COBID.bIsFormula = true;
                this.COBID.b29BitFrame = false;
                this.ComObjName = "Transmit PDO Communication Parameter";
                this.MappingObjName = "TPDO Mapping Parameter";
                // TPDO bases are 0x180, 0x280, 0x380 and 0x480, each 0x80 above the matching
                // 0x100-step value.
                switch (uiPDO)
                {
                    case 0:
                        this.COBID.uiCOBID = 0x100 + 0x80;
                        this.COBID.bEnabled = true;
                        break;
                    case 1:
                        this.COBID.uiCOBID = 0x200 + 0x80;
                        this.COBID.bEnabled = true;
                        break;
                    case 2:
                        this.COBID.uiCOBID = 0x300 + 0x80;
                        this.COBID.bEnabled = true;
                        break;
                    case 3:
                        this.COBID.uiCOBID = 0x400 + 0x80;
                        this.COBID.bEnabled = true;
                        break;
                    default:
                        this.COBID.uiCOBID = 0;
                        this.COBID.bIsFormula = false;
                        this.COBID.bEnabled = false;
                        break;
                }
                // TPDOs support both times, so a default TPDO is saved up to subindex 5, with both
                // times at 0.
                this.EventTimeSupported = true;
                this.uiEventTime = 0;
                this.InhibitTimeSupported = true;
                this.uiInhibitTime = 0;
            }

            // This also runs for an index outside both PDO ranges. In that case only the fresh
            // COBID and this transmission type change.
            this.byTransmissionType = 0xFF;
        }

        public object Clone()
        {
            // Only lMappings gets a new list, filled with clones of each entry. The other members
            // are left exactly as MemberwiseClone copies them.
            PDOObject ret = this.MemberwiseClone() as PDOObject;
            if (ret != null)
            {
                ret.lMappings = new List<PDOMappingEntry>();
                foreach (PDOMappingEntry mapping in this.lMappings)
                {
                    ret.lMappings.Add(mapping.Clone() as PDOMappingEntry);
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Holds one 32-bit PDO mapping value together with the dictionary objects it came from and
    /// refers to.
    /// </summary>
    public class PDOMappingEntry : ICloneable
    {
        public ISimpleObject PDOMappingObj;

        public uint uiValue { get; set; }

        public string stMappingName { get; set; } = String.Empty;

        /// <summary>
        /// The value packs the mapped index in bits 31–16, the subindex in bits 15–8 and the bit
        /// length in bits 7–0. For example, 0x60000208 maps index 0x6000, subindex 2, 8 bits. Each
        /// setter masks out only its own field.
        /// </summary>
        public uint uiMappedIndex
        {
            get { return this.uiValue >> 16; }
            set { this.uiValue = (this.uiValue & 0xFFFF) | (value << 16); }
        }

        public byte byMappedSubIdx
        {
            get { return (byte)(this.uiValue >> 8); }
            set { this.uiValue = (this.uiValue & 0xFFFF00FF) | (uint)(value << 8); }
        }

        public byte byBitSize
        {
            get { return (byte)(this.uiValue); }
            set { this.uiValue = (this.uiValue & 0xFFFFFF00) | value; }
        }

        public ISimpleObject MappedObj;

        public ObjectOwner eOwner;

        /// <summary>
        /// At most one error is returned: an unresolved mapped object is reported before any size
        /// or data-type check.
        /// </summary>
        public LList<ICANError> GetErrors(int nProjectHandle, Guid slaveGuid, PDOObject pdo)
        {
            LList<ICANError> ret = new LList<ICANError>();

            if (this.MappedObj == null)
            {
                ret.Add(new PDOErrorUnknownMappingObject(nProjectHandle, slaveGuid, pdo, this));
            }
            else if (this.byBitSize < 8 || !this.MappedObj.DataType.IsPDOMappingCompatible())
            {
                ret.Add(new PDOErrorWrongMappingGranularity(nProjectHandle, slaveGuid, pdo, this));
            }

            return ret;
        }

        /// <summary>
        /// A database template is stripped down to subindex 0, so entries are added later one by
        /// one by SaveToOD. Without a template, a RECORD is built whose constant subindex 0 is
        /// limited to 0x00–0x40.
        /// </summary>
        public static IStructuredObject CreatePDOMappingObject(CANObjectDictionary OD, CODB_Database database, uint uiMappingIndex, ObjectOwner eOwner)
        {
            IStructuredObject mappingObj = null;
            if (database != null)
            {
                mappingObj = database.CreateCODBObject(uiMappingIndex, -1, eOwner, true) as IStructuredObject;
                if (mappingObj != null)
                {
                    mappingObj.SubObjectList.RemoveAll(sub => sub.SubIndex > 0);
                    OD.AddObject(mappingObj);
                }
            }
            if (mappingObj == null)
            {
                string stParameterName;
                if ((uiMappingIndex >= 0x1600) && (uiMappingIndex <= 0x18FF))
                {  // rpdo mapping
                    // The number counts from 1, as in 0x1600 − 0x15FF = 1; for a transmit mapping,
                    // 0x1A00 − 0x19FF = 1.
                    stParameterName = $"Receive PDO Mapping Parameter {(uiMappingIndex - 0x15FF).ToString()}";
                }
                else
                {  // tpdo mapping
                    stParameterName = $"Transmit PDO Mapping Parameter {(uiMappingIndex - 0x19FF).ToString()}";
                }

                mappingObj = OD.AddStructuredObject(stParameterName, uiMappingIndex, ObjectTypes.RECORD, eOwner);
                var numEntries = mappingObj.SubObjectList.AddSubObject(0, "Number of Entries", ObjectTypes.VAR,
                    DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
                numEntries.ObjectRange = new ObjectLimits("0x00", "0x40");
            }

            return mappingObj;
        }

        /// <summary>
        /// Stores the raw value and name before looking anything up, so they stay set even when the
        /// mapped index is missing and the method returns false. A simple object resolves only for
        /// subindex 0; otherwise MappedObj is not assigned here.
        /// </summary>
        public bool ReadFromOD(CANObjectDictionary OD, ISimpleObject PDOMappingObj)
        {
            this.PDOMappingObj = PDOMappingObj;
            this.stMappingName = PDOMappingObj.ParameterName;
            this.uiValue = ODValueConverter.GetUIntValue(PDOMappingObj, 0);

            var mappedObj = OD.GetObject(this.uiMappedIndex);
            if (mappedObj != null)
            {
                this.eOwner = mappedObj.Owner;
                if (mappedObj is IStructuredObject)
                {  // sub object
                    this.MappedObj = (mappedObj as IStructuredObject).SubObjectList.GetSubObject(this.byMappedSubIdx);
                }
                else if (this.byMappedSubIdx == 0)
                {
                    this.MappedObj = mappedObj as ISimpleObject;
                }

                this.uiValue = ODValueConverter.GetUIntValue(PDOMappingObj, 0);

                return true;
            }

            
            return false;
        }

        public bool SaveToOD(CANObjectDictionary OD, CODB_Database database, uint uiMappingIndex, byte byMappingSubIdx)
        {
            // Accepted mapping indexes are 0x1600–0x17FF, 0x1A00–0x1BFF and 0x1381–0x13C0; any
            // other value throws before the dictionary is touched.
            if ((uiMappingIndex < 0x1600 || uiMappingIndex > 0x17FF) &&
                (uiMappingIndex < 0x1A00 || uiMappingIndex > 0x1BFF) &&
                (uiMappingIndex < 0x1381 || uiMappingIndex > 0x13C0))
                throw new ArgumentOutOfRangeException("uiMappingIndex", "No valid Mapping Index!");

            IStructuredObject mappingObj = OD.GetObject(uiMappingIndex) as IStructuredObject ?? CreatePDOMappingObject(OD, database, uiMappingIndex, this.eOwner);

            var numEntries = mappingObj.SubObjectList.GetSubObject(0);
            // The count is taken before this entry is added and includes subindex 0. When entries
            // 1, 2, 3 are saved in order into a freshly stripped record, saving entry k sees a
            // count of k.
            numEntries.DefaultValue = EDSHelper.ConvertStringAsHex((ulong)mappingObj.SubObjectList.Count, 2);

            ISimpleObject mappingEntry = null;
            if (database != null)
            {
                mappingEntry = database.CreateCODBObject(uiMappingIndex, byMappingSubIdx, this.eOwner, true) as ISimpleObject;
                if (mappingEntry != null)
                {
                    OD.AddObject(mappingEntry);
                }
            }

            if (mappingEntry == null)
            {
                if ((uiMappingIndex >= 0x1381) && (uiMappingIndex <= 0x13C0))
                {
                    // SRDO mapping parameter
                    string stParameterName;
                    // SRDO subindexes alternate plain and inverted: subindex 3 is named "SRDO
                    // Mapping Object 3", and subindex 4 "SRDO Mapping Object 3 (inverted)".
                    if ((byMappingSubIdx % 2) != 0)
                    {
                        stParameterName = $"SRDO Mapping Object {byMappingSubIdx:d}";
                    }
                    else
                    {
                        stParameterName = $"SRDO Mapping Object {byMappingSubIdx-1:d} (inverted)";
                    }
                    mappingEntry = mappingObj.SubObjectList.AddSubObject(byMappingSubIdx, stParameterName, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO);
                }
                else
                {
                    mappingEntry = mappingObj.SubObjectList.AddSubObject(byMappingSubIdx, "Mapping Entry", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_CONST);
                }
                mappingEntry.ObjectRange = new ObjectLimits("0x0", "0xFFFFFFFF");
			}
            mappingEntry.DefaultValue = EDSHelper.ConvertStringAsHex(this.uiValue, 8);
            // The mapped object is resolved again after saving. It is looked up first by index and
            // subindex, then by index alone for an object that has no subindexes.
            this.MappedObj = OD.GetObject(this.uiMappedIndex, this.byMappedSubIdx) as ISimpleObject;
            if (this.MappedObj == null)
            {
                this.MappedObj = OD.GetObject(this.uiMappedIndex) as ISimpleObject;
            }
            return true;
        }

        public object Clone()
        {
            // The copy shares the same PDOMappingObj and MappedObj references as the original.
            return this.MemberwiseClone();
        }
    }
}
