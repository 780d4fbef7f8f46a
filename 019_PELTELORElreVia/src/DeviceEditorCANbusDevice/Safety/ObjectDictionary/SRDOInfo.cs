/*
 * Collects the SRDO communication objects found at indices 0x1301 to 0x1340 of an object
 * dictionary and counts them by direction. It also builds a lookup from each mapped object back to
 * the SRDOMapping that uses it. The remaining methods read that snapshot: they find the first free
 * SRDO index and keep the configuration-valid object (0x13FE) and the CRC object (0x13FF) in step
 * with which SRDOs exist. lSRDOList is not rebuilt here after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    public class SRDOInfo
    {
        /// <summary>
        /// Key is mapped index shifted left by 8 plus sub-index. Index 0x6000 sub 2 gives 0x600002.
        /// Both the plain and the inverse entry of a mapping point to the same SRDOMapping.
        /// </summary>
        private readonly Dictionary<uint, SRDOMapping> _dtSRDOMappingLookup = new Dictionary<uint, SRDOMapping>();

        public SortedList<uint, SRDOObject> lSRDOList { get; set; }
        public uint uiNrOfRxSRDOs { get; set; }
        public uint uiNrOfSRDOS { get; set; }
        /// <summary>
        /// Counts every index scanned, so it ends at 64 when at least one SRDO was read and is
        /// reset to 0 when none was.
        /// </summary>
        public uint uiNrOfSRDOSWithGaps { get; set; }
        public uint uiNrOfTxSRDOs { get; set; }

        public SRDOInfo(CANObjectDictionary OD)
        {
            this.uiNrOfSRDOS = 0;
            this.uiNrOfSRDOSWithGaps = 0;
            this.uiNrOfTxSRDOs = 0;
            this.uiNrOfRxSRDOs = 0;
            this.OD = OD;
            lSRDOList = new System.Collections.Generic.SortedList<uint, SRDOObject>();
            if (OD != null)
            {
                for (uint i = 0x1301u; i <= 0x1340u; i++)
                {
                    this.uiNrOfSRDOSWithGaps++;
                    // Indices with no object, or whose SRDOObject.ReadFromOD fails, are skipped
                    // and do not count as SRDOs.
                    if (OD.GetObject(i) != null)
                    {
                        SRDOObject Object = new SRDOObject();
                        if (Object.ReadFromOD(OD, i))
                        {
                            foreach (SRDOMapping map in Object.lMappings)
                            {
                                uint key = (map.MappingPlainObject.uiMappedIndex << 8) + map.MappingPlainObject.byMappedSubIdx;
                                // If two mappings reference the same object, the one read later
                                // overwrites the earlier lookup entry.
                                this._dtSRDOMappingLookup[key] = map;
                                key = (map.MappingInverseObject.uiMappedIndex << 8) + map.MappingInverseObject.byMappedSubIdx;
                                this._dtSRDOMappingLookup[key] = map;
                            }

                            if (Object.InformationDirection == InformationDirection.RX)
                                uiNrOfRxSRDOs++;
                            else if (Object.InformationDirection == InformationDirection.TX)
                                uiNrOfTxSRDOs++;

                            lSRDOList.Add(i, Object);
                            this.uiNrOfSRDOS++;
                        }
                    }
                }
                if (this.uiNrOfSRDOS == 0)
                {
                    this.uiNrOfSRDOSWithGaps = 0;
                }
            }
        }

        public CANObjectDictionary OD { get; }


        /// <summary>
        /// Uses the same key formula as the constructor. Returns null when the object is mapped by
        /// no SRDO read at construction.
        /// </summary>
        public SRDOMapping GetMapping(uint uiMappedIndex, byte byMappedSubIndex)
        {
            uint key = (uiMappedIndex << 8) + byMappedSubIndex;
            SRDOMapping map;
            _dtSRDOMappingLookup.TryGetValue(key, out map);
            return map;
        }

        /// <summary>
        /// Walks the SRDOs in ascending key order and stops at the first one whose uiIndex breaks
        /// the run from 0x1301. With SRDOs at 0x1301, 0x1302 and 0x1304 it returns 0x1303. With no
        /// SRDOs it returns 0x1301, and with an unbroken run it returns one past the last.
        /// </summary>
        public uint GetNextFreeSRDOIdx()
        {
            uint startIdx = 0x1301u;
            foreach (SRDOObject srdo in (from pair in lSRDOList.Cast<KeyValuePair<uint,SRDOObject>>() 
                                         let srdopair = pair 
                                         let srdoval = pair.Value 
                                         select new { srdopair, srdoval }).Select(@t => @t.srdoval))
            {
                if (srdo.uiIndex != startIdx)
                    break;
                startIdx++;
            }

            return startIdx;
        }


        /// <summary>
        /// En-/Disable configuration valid object, for attachment to CODB database
        /// </summary>
        public void UpdateConfigValidObject(CODB_Database database)
        {
            // Any exception in this method is swallowed, so a failure leaves the dictionary as far
            // as it got.
            ISimpleObject ConfigValidObject = null;
            try
            {

                if (this.lSRDOList.Count > 0)
                {
                    //Enable configuration valid object
                    if (database != null)
                    {
                        // A database template is preferred. It is only created here and must still
                        // be added to the dictionary below.
                        ConfigValidObject =
                            database.CreateCODBObject(0x13FEu, -1, ObjectOwner.User, false) as
                            ISimpleObject;
                    }
                    if (ConfigValidObject == null)
                    {
                        //not from CODB database ==> standard
                        ConfigValidObject = OD.AddSimpleObject("Configuration valid",
                            0x13FEu,
                            ObjectTypes.VAR, DataTypes.UNSIGNED8,
                            AccessTypes.ACCESS_RW, ObjectOwner.User);
                    }
                    else
                    {
                        OD.AddObject(ConfigValidObject); //Enable it
                    }

                    //reset to user-defined, or safety range if we know usage by user
                    if (this.lSRDOList.Values.First(item => item.eOwner == ObjectOwner.SafeIORange) != null)
                    {
                        ConfigValidObject.Owner = ObjectOwner.SafeIORange;
                    }

                }
                else
                {
                    OD.RemoveObject(0x13FEu); //Disable it                        
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Removes CRC object 0x13FF when no SRDOs remain. Otherwise it deletes each CRC sub-entry
        /// whose SRDO is gone and sets sub 0 to the highest remaining sub-index. Exceptions are
        /// swallowed.
        /// </summary>
        public void UpdateCRCObject()
        {
            try
            {
                {
                    if (lSRDOList.Count == 0)
                    {
                        OD.RemoveObject(0x13FFu);
                    }

                    else //we have still SRDOs to parametrize
                    {
                        // Sub-indices are collected first and removed after the loop, so the
                        // sub-object list is not changed while it is being enumerated.
                        List<int> toRemove = new List<int>();
                        var crc = OD.GetObject(0x13FFu) as IStructuredObject;
                        if (crc == null)
                            return;
                        foreach (ISimpleObject subcrc in crc.SubObjectList)
                        {
                            if (subcrc.SubIndex != 0)
                            {
                                // CRC sub-index n belongs to the SRDO at 0x1300 + n. For example,
                                // sub 3 is kept only while 0x1303 is in lSRDOList.
                                if (!lSRDOList.ContainsKey((uint)(0x1300 + subcrc.SubIndex)))
                                {
                                    toRemove.Add(subcrc.SubIndex);
                                }
                            }
                        }
                        foreach (int k in toRemove)
                            OD.RemoveObject(0x13FFu, k);
                        // With subs 1 and 2 left, sub 0 becomes "0x2".
                        var firstObject = OD.GetObject(0x13FFu, 0) as ISimpleObject;
                        if (firstObject != null &&
                            firstObject.DataType == DataTypes.UNSIGNED8)
                            firstObject.DefaultValue = "0x" + crc.SubObjectList.HighestSubIndex.ToString("X");
                    }
                }
            }
            catch
            {
            }
        }
    }
}
