/*
 * Models one SRDO as three object-dictionary entries: a communication record at uiIndex, a mapping
 * record at uiIndex + 0x80, and a signature sub-entry in the shared 0x13FF array at sub-index
 * uiIndex - 0x1300. ReadFromOD fills the properties and the mapping list from those entries.
 * SaveToOD deletes all three and rebuilds them from the properties between BeginUpdate and
 * EndUpdate, preferring database templates when a database is given. SetDefaultSettings reads
 * template objects through a throwaway dictionary to load default values. Clone gives the copy its
 * own COB-IDs and mapping list but shares the mapping items and the dictionary objects.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    using ObjectDictionary = PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

    public class SRDOObject : ICloneable
    {
        /// <summary>
        /// Communication record at uiIndex. It is set by ReadFromOD and SaveToOD and set to null by
        /// DeleteCOMObject.
        /// </summary>
        public IStructuredObject ComObj { get; set; }

        /// <summary>
        /// This SRDO's sub-entry in 0x13FF. It is null when that entry is absent or has been
        /// deleted.
        /// </summary>
        public ObjectDictionary.ISimpleObject CRCSubObject { get; set; }

        /// <summary>
        /// The allowed direction comes from OD.GetSRDODirection and is written back by
        /// SetSRDODirection. InformationDirection is stored in sub-index 1 of the communication
        /// record.
        /// </summary>
        public Safety.ObjectDictionary.InformationDirection AllowedInformationDirection { get; set; }
        public Safety.ObjectDictionary.InformationDirection InformationDirection { get; set; }

        public string ComObjName { get; set; } = string.Empty;
        public string MappingObjName { get; set; } = string.Empty;

        public ObjectDictionary.ObjectOwner eOwner { get; set; }

        public uint uiIndex { get; set; }

        /// <summary>
        /// Both COB-ID objects are replaced by SetDefaultSettings and deep-copied by Clone.
        /// </summary>
        public ObjectDictionary.PDOCOBID COBID1 { get; set; } = new ObjectDictionary.PDOCOBID();
        public ObjectDictionary.PDOCOBID COBID2 { get; set; } = new ObjectDictionary.PDOCOBID();
        /// <summary>
        /// These are defaults until ReadFromOD runs. ReadFromOD sets SRVT to 0 and SRVTSupported to
        /// false when sub-index 3 is absent.
        /// </summary>
        public byte TransmissionType { get; set; } = 0xFE;
        public ushort RefreshTimeSCT { get; set; }
        public byte SRVT { get; set; } = 20;
        public bool SRVTSupported { get; set; } = true;

        /// <summary>
        /// Rounds each mapping's bit size up to whole bytes and sums them. For example, mappings of
        /// 1, 8 and 12 bits give 1 + 1 + 2 = 4. lMappings must be non-null.
        /// </summary>
        public uint uiByteSize
        {
            get
            {
                uint uiSize = 0;

                foreach (var mapping in lMappings)
                {
                    uiSize += (uint)((mapping.MappingPlainObject.byBitSize + 7) / 8);
                }

                return uiSize;
            }
        }

        /// <summary>
        /// Has no initial value. ReadFromOD creates the list, and SaveToOD and Clone need it to be
        /// set.
        /// </summary>
        public List<Safety.ObjectDictionary.SRDOMapping> lMappings { get; set; }
        public ObjectDictionary.IStructuredObject MappingObject { get; set; }

        
        public object Clone()
        {
            // MemberwiseClone shares ComObj, MappingObject, CRCSubObject and the SRDOMapping
            // items. Adding or removing mappings in the copy leaves the original untouched, but
            // editing a shared mapping item affects both.
            SRDOObject objClone = (SRDOObject)this.MemberwiseClone();
            objClone.COBID1 = (ObjectDictionary.PDOCOBID)COBID1.Clone();
            objClone.COBID2 = (ObjectDictionary.PDOCOBID)COBID2.Clone();
            objClone.lMappings = new List<Safety.ObjectDictionary.SRDOMapping>(lMappings);

            return objClone;
        }

        /// <summary>
        /// Any exception from RemoveObject is swallowed, and ComObj is cleared in either case.
        /// </summary>
        public void DeleteCOMObject(ObjectDictionary.CANObjectDictionary OD)
        {
            try
            {
                OD.RemoveObject(uiIndex);
            }
            catch
            { }
            ComObj = null;
        }

        public void DeleteCRCObject(ObjectDictionary.CANObjectDictionary OD)
        {
            try
            {
                // The sub-index is the SRDO number. For example, uiIndex 0x1302 removes sub-index
                // 2 of 0x13FF.
                OD.RemoveObject(0x13FF, (byte)(uiIndex - 0x1300));
                var devCfg = OD.GetObject(0x13FF) as ObjectDictionary.IStructuredObject;
                // The whole array is removed once only one sub-entry (the count at sub-index 0)
                // remains.
                if (devCfg != null && devCfg.SubObjectList.Count <= 1)
                    OD.RemoveObject(0x13FF);
            }
            catch
            { }

            CRCSubObject = null;
        }

        public void DeleteMappingObjects(ObjectDictionary.CANObjectDictionary OD)
        {
            try
            {
                // For example, uiIndex 0x1301 removes the mapping record at 0x1381.
                OD.RemoveObject(uiIndex + 0x80);
            }
            catch
            { }
            MappingObject = null;
        }

        /// <summary>
        /// Each step swallows its own errors, so the later deletions still run.
        /// </summary>
        public void DeleteSRDO(ObjectDictionary.CANObjectDictionary OD)
        {
            DeleteCOMObject(OD);
            DeleteMappingObjects(OD);
            DeleteCRCObject(OD);
        }

        /// <summary>
        /// Returns false when uiIndex holds no structured object or when any step throws. Values
        /// assigned before that point, such as AllowedInformationDirection and uiIndex, stay
        /// changed.
        /// </summary>
        public bool ReadFromOD(ObjectDictionary.CANObjectDictionary OD, uint uiIndex)
        {
            try
            {
                AllowedInformationDirection = OD.GetSRDODirection(uiIndex);
                this.uiIndex = uiIndex;
                
                // Communication parameter
                ComObj = OD.GetObject(uiIndex) as IStructuredObject;
                if (ComObj == null)
                    return false;
                else
                {
                    ComObjName = ComObj.ParameterName;

                    eOwner = ComObj.Owner;

                    // Mapping parameter
                    MappingObject = OD.GetObject(uiIndex + 0x80) as IStructuredObject;
                    lMappings = new List<SRDOMapping>();
                    if (MappingObject != null)
                    {
                        MappingObjName = MappingObject.ParameterName;

                        // Mapping sub-entries come in pairs from sub-index 1: the odd one holds
                        // the parameter and the next holds the length. With Count 5 (sub-indices 0
                        // to 4), the pairs are (1,2) and (3,4). The loop stops at the first
                        // incomplete pair, and mappings whose ReadFromOD fails are skipped.
                        for (int i = 1; i < MappingObject.SubObjectList.Count; i+=2)
                        {
                            ISimpleObject subobjParam = MappingObject.SubObjectList.GetSubObject((uint)i);
                            ISimpleObject subobjLength = MappingObject.SubObjectList.GetSubObject((uint)i + 1);

                            if (subobjParam == null || subobjLength == null)
                                break;

                            SRDOMapping mapping = new SRDOMapping(this);
                            if (mapping.ReadFromOD(OD, subobjParam, subobjLength))
                                lMappings.Add(mapping);
                        }
                    }

                    bool bIsFormula;

                    // Sub-index layout: 1 is direction, 2 is refresh time/SCT, 3 is SRVT, 4 is
                    // transmission type, and 5 and 6 are the two COB-IDs. The formula flag
                    // reported for each COB-ID is kept with it.
                    InformationDirection = (Safety.ObjectDictionary.InformationDirection)ODValueConverter.GetUIntValue(ComObj.SubObjectList[1], 0);
                    COBID1.uiCOBID = ODValueConverter.GetUIntValue(ComObj.SubObjectList[5], 0, out bIsFormula);
                    COBID1.bIsFormula = bIsFormula;
                    COBID2.uiCOBID = ODValueConverter.GetUIntValue(ComObj.SubObjectList[6], 0, out bIsFormula);
                    COBID2.bIsFormula = bIsFormula;
                    TransmissionType = (byte)ODValueConverter.GetUIntValue(ComObj.SubObjectList[4], 0);
                    RefreshTimeSCT = (ushort)ODValueConverter.GetUIntValue(ComObj.SubObjectList[2], 0);
                    // SRVT support is inferred only from whether sub-index 3 exists.
                    SRVTSupported = ComObj.SubObjectList.Contains(3);
                    if (SRVTSupported)
                    {
                        SRVT = (byte)ODValueConverter.GetUIntValue(ComObj.SubObjectList[3], 0);
                    }
                    else
                    {
                        SRVT = 0x00;
                    }
               
                    // Stays null when this SRDO has no signature entry.
                    CRCSubObject = OD.GetObject(0x13FF, (byte)(uiIndex - 0x1300)) as ISimpleObject;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Has no catch block, so exceptions propagate after EndUpdate; otherwise it returns true.
        /// lMappings must be non-null.
        /// </summary>
        public bool SaveToOD(ObjectDictionary.CANObjectDictionary OD, ObjectDictionary.CODB.CODB_Database database)
        {
            try
            {
                OD.BeginUpdate();

                // Template records are trimmed to sub-indices 0 to 6, and the entry count is
                // written as 6.
                uint uiHighestSub = 6;

                // Because DeleteCOMObject sets ComObj to null, the fallback branch builds a fresh
                // record whenever no database template is available.
                DeleteCOMObject(OD);
                DeleteMappingObjects(OD);
                DeleteCRCObject(OD);

                if (database != null)
                {
                    // If the template is not a structured object, ComObj stays null and the
                    // fallback branch creates the record.
                    ComObj = database.CreateCODBObject(uiIndex, -1, eOwner, false) as IStructuredObject;
                }

                if (ComObj != null)
                {
                    ComObj.SubObjectList.RemoveAll(obj => obj.SubIndex > uiHighestSub);
                    OD.AddObject(ComObj);
                }
                else
                {
                    // For example, uiIndex 0x1301 gives "SRDO Communication Parameter 1".
                    string stName = string.Format("SRDO Communication Parameter {0}", (uiIndex - 0x1300).ToString());
                    ComObj = OD.AddStructuredObject(stName, uiIndex, ObjectDictionary.ObjectTypes.RECORD, eOwner);
                }

                // The stored names are applied after creation, so they replace the template or
                // default names.
                ComObj.ParameterName = ComObjName;

                ISimpleObject subobj;

                // Each sub-index from 0 to 6 is reused when the record already has it; otherwise
                // it is added with a fixed type and access. Its default value is then overwritten
                // from the matching property.
                if (!ComObj.SubObjectList.Contains(0))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(0, "Number of Entries",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED8,
                        ObjectDictionary.AccessTypes.ACCESS_RO);
                    subobj.ObjectRange = new ObjectDictionary.ObjectLimits("0x6", "0x6");
                }
                else
                {
                    subobj = ComObj.SubObjectList[0];
                }

                subobj.DefaultValue = EDSHelper.ConvertStringAsHex(uiHighestSub, 2);

                if (!ComObj.SubObjectList.Contains(1))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(1, "Information Direction",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED8,
                        ObjectDictionary.AccessTypes.ACCESS_RW);
                }
                else
                {
                    subobj = ComObj.SubObjectList[1];
                }

                subobj.DefaultValue = EDSHelper.ConvertStringAsHex((byte)InformationDirection, 2);

                if (!ComObj.SubObjectList.Contains(2))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(2, "Refresh Time / SCT",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED16,
                        ObjectDictionary.AccessTypes.ACCESS_RW);
                }
                else
                {
                    subobj = ComObj.SubObjectList[2];
                }

                subobj.DefaultValue = EDSHelper.ConvertStringAsHex(RefreshTimeSCT, 2);

                if (!ComObj.SubObjectList.Contains(3))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(3, "SRVT",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED8,
                        ObjectDictionary.AccessTypes.ACCESS_RW);
                }
                else
                {
                    subobj = ComObj.SubObjectList[3];
                }

                subobj.DefaultValue = EDSHelper.ConvertStringAsHex(SRVT, 2);

                if (!ComObj.SubObjectList.Contains(4))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(4, "Transmission Type",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED8,
                        ObjectDictionary.AccessTypes.ACCESS_RO);
                }
                else
                {
                    subobj = ComObj.SubObjectList[4];
                }

                subobj.DefaultValue = EDSHelper.ConvertStringAsHex(TransmissionType, 2);

                if (!ComObj.SubObjectList.Contains(5))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(5, "COB-ID 1",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED32,
                        ObjectDictionary.AccessTypes.ACCESS_RW);
                }
                else
                {
                    subobj = ComObj.SubObjectList[5];
                }

                // COB-IDs are written as their formula text, with "16#" prefixes turned into "0x".
                subobj.DefaultValue = COBID1.SimpleFormula.Replace("16#", "0x");

                if (!ComObj.SubObjectList.Contains(6))
                {
                    subobj = ComObj.SubObjectList.AddSubObject(6, "COB-ID 2",
                        ObjectDictionary.ObjectTypes.VAR, ObjectDictionary.DataTypes.UNSIGNED32,
                        ObjectDictionary.AccessTypes.ACCESS_RW);
                }
                else
                {
                    subobj = ComObj.SubObjectList[6];
                }

                subobj.DefaultValue = COBID2.SimpleFormula.Replace("16#", "0x");

                // Now the mappings
                MappingObject = SRDOMapping.CreateSRDOMappingObject(OD, database, uiIndex + 0x80, eOwner);
                MappingObject.ParameterName = MappingObjName;

                for (int i = 0; i < lMappings.Count; i++)
                {
                    lMappings[i].SaveToOD(OD, database, uiIndex + 0x80, (byte)((i * 2) + 1));
                }
                // The count entry takes the highest sub-index in hex. For example, 4 gives "0x4".
                MappingObject.SubObjectList[0].DefaultValue = "0x" + MappingObject.SubObjectList.HighestSubIndex.ToString("X");

                // Now do the CRC part
                ObjectDictionary.IStructuredObject devCfg =
                    OD.GetObject(0x13FF) as ObjectDictionary.IStructuredObject;
                // 0x13FF is shared by every SRDO, so it is created only when missing: from a
                // template trimmed to sub-index 0, or otherwise as a new array.
                if (devCfg == null)
                {
                    if (database != null)
                    {
                        devCfg = database.CreateCODBObject(0x13FF, -1, eOwner, false) as IStructuredObject;
                        if (devCfg != null)
                            devCfg.SubObjectList.RemoveAll(obj => obj.SubIndex > 0);
                    }

                    if (devCfg == null)
                    {
                        devCfg = OD.AddStructuredObject("Safety Configuration Signature", 0x13FF,
                            ObjectTypes.ARRAY, eOwner);
                    }
                    else
                        OD.AddObject(devCfg);
                }

                if (!devCfg.SubObjectList.Contains(0))
                {
                    subobj = devCfg.SubObjectList.AddSubObject(0, "Number of Entries",
                        ObjectTypes.VAR, DataTypes.UNSIGNED8,
                        AccessTypes.ACCESS_RO);
                    subobj.ObjectRange = new ObjectLimits("0x1", "0x40");
                }
                else
                {
                    subobj = devCfg.SubObjectList[0];
                }

                // Example: sub-entries 0 and 1 exist and this is SRDO 0x1302. Count is 2 and
                // nothing is subtracted, which matches the count after sub-index 2 is added.
                bool bSignatureExists = devCfg.SubObjectList.Contains(uiIndex - 0x1300);
                // The count is taken before this message's own signature is added, so that entry
                // is counted in advance when it does not exist yet.
                subobj.DefaultValue = EDSHelper.ConvertStringAsHex((ulong)(devCfg.SubObjectList.Count - (bSignatureExists ? 1 : 0)), 2);

                // A missing signature comes from the database template when one exists; otherwise
                // it is added as an UNSIGNED16 entry named "SRDO n signature".
                if (!bSignatureExists)
                {
                    if (database != null)
                    {
                        CRCSubObject = database.CreateCODBObject(0x13FF, (int)uiIndex - 0x1300, eOwner, false) as ISimpleObject;
                        if (CRCSubObject != null)
                            devCfg.SubObjectList.AddSubObject(uiIndex - 0x1300, CRCSubObject);
                    }

                    if (CRCSubObject == null)
                    {
                        string stName = string.Format("SRDO {0} signature", (uiIndex - 0x1300));
                        CRCSubObject = devCfg.SubObjectList.AddSubObject(uiIndex - 0x1300,
                            stName, ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW);
                    }
                    subobj = CRCSubObject;
                }
                else
                {
                    subobj = devCfg.SubObjectList[uiIndex - 0x1300];
                    CRCSubObject = subobj;
                }

                // This writes to subobj, which is this message's signature sub-entry in 0x13FF,
                // whether it already existed or was just created.
                subobj.DefaultValue = @"0";

                // The direction is recorded last, after every object has been written.
                OD.SetSRDODirection(uiIndex, AllowedInformationDirection);

                return true;
            }
            finally
            {
                // Runs in finally, so the update bracket opened by BeginUpdate closes even when a
                // step throws.
                OD.EndUpdate();
            }
        }

        /// <summary>
        /// Resets both COB-IDs. With a database, it builds a throwaway dictionary from the
        /// templates at uiIndex and uiIndex + 0x80 and reads it, so the properties take template
        /// defaults. Exceptions are ignored, and with a null database only the COB-IDs change.
        /// </summary>
        public void SetDefaultSettings(ObjectDictionary.CODB.CODB_Database database)
        {
            COBID1 = new ObjectDictionary.PDOCOBID();
            COBID2 = new ObjectDictionary.PDOCOBID();

            if(database != null)
            {
                try
                {
                    // Create new OD
                    ObjectDictionary.CANObjectDictionary OD = new ObjectDictionary.CANObjectDictionary();

                    // uiIndex must already be set, because the templates are chosen by it.
                    ObjectDictionary.IODObject defaultComObj = database.CreateCODBObject(uiIndex, -1, ObjectDictionary.ObjectOwner.User, false)
                        as ObjectDictionary.IStructuredObject;
                    OD.AddObject(defaultComObj);

                    ObjectDictionary.IODObject defaultMappingObj = database.CreateCODBObject(uiIndex + 0x80, -1, ObjectDictionary.ObjectOwner.User, true)
                            as ObjectDictionary.IStructuredObject;
                    OD.AddObject(defaultMappingObj);

                    // Now do the readin
                    if (ReadFromOD(OD, uiIndex))
                    {
                        // if succeeded, clear the default objects out of the OD
                        if (defaultComObj != null)
                            OD.RemoveObject(defaultComObj.Index);

                        // After a successful read, both template objects are removed from the
                        // scratch dictionary.
                        if (defaultMappingObj != null)
                            OD.RemoveObject(defaultMappingObj.Index);

                        // Mappings read from the template are discarded, leaving an empty mapping
                        // list.
                        lMappings.Clear();
                    }
                }
                catch
                {
                }
            }
        }
    }
}
