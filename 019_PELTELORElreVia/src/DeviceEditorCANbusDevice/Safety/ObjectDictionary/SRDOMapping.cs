/*
 * Represents one safety value inside an SRDO as a pair of PDO mapping entries, the plain object
 * and its inverted copy. Entries are read from and written back to an SRDO mapping parameter
 * object (0x1381 to 0x13C0). The pair occupies two consecutive sub-indices there, the plain one
 * odd and the inverse one even. Helpers create that mapping object when it is missing, compute the
 * entry's bit offset within its SRDO, and use the SRDO mapping finder on the slave parameters to
 * propose the counterpart of one half of the pair.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    /// <summary>
    /// Expects both mapping entries to be set, by ReadFromOD or by the caller, before uiStartBit,
    /// Clone or SaveToOD are used.
    /// </summary>
    public class SRDOMapping : ICloneable
    {
        public PDOMappingEntry MappingInverseObject;
        public PDOMappingEntry MappingPlainObject;

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>
        /// The SRDO.
        /// </value>
        public SRDOObject SRDO;

        public SRDOMapping(SRDOObject SRDO)
        {
            this.SRDO = SRDO;
        }

        /// <summary>
        /// Gets the ui start bit.
        /// </summary>
        /// <value>
        /// The ui start bit.
        /// </value>
        public uint uiStartBit
        {
            get
            {
                // Sums the plain-entry bit sizes of the mappings listed before this one in the
                // owning SRDO. After 8-bit and 16-bit entries the start bit is 24. If this mapping
                // is not in the list, the result is the total of all entries.
                uint startbit = 0;
                foreach (SRDOMapping m in SRDO.lMappings)
                {
                    if (m == this)
                        break;
                    startbit += m.MappingPlainObject.byBitSize;
                }
                return startbit;
            }
        }

        /// <summary>
        /// Creates a SRDO mapping object into OD.
        /// </summary>
        /// <param name="OD">The OD.</param>
        /// <param name="uiMappingIndex">The mapping index.</param>
        /// <param name="eOwner">The owner.</param>
        public static IStructuredObject CreateSRDOMappingObject(CANObjectDictionary OD, CODB_Database database,
            uint uiMappingIndex, ObjectOwner eOwner)
        {
            // Tries a database template first and strips all its sub-objects above 0, so only the
            // entry count remains. Otherwise it builds an ARRAY named after the decimal offset
            // from 0x1380, so 0x1381 becomes "SRDO Mapping Parameter 1". Its sub 0 defaults to the
            // highest sub-index present, which is 0 at that point.
            IStructuredObject mappingObject = null;

            if (database != null)
            {
                mappingObject =
                    database.CreateCODBObject(uiMappingIndex, -1, eOwner, true) as IStructuredObject;
                if (mappingObject != null)
                {
                    mappingObject.SubObjectList.RemoveAll(sub => sub.SubIndex > 0);
                    OD.AddObject(mappingObject);
                }
            }

            if (mappingObject == null)
            {
                string strPlainObjectName = String.Format("SRDO Mapping Parameter {0}",
                    (uiMappingIndex - 0x1380u).ToString());
                mappingObject = OD.AddStructuredObject(strPlainObjectName, uiMappingIndex, ObjectTypes.ARRAY, eOwner);

                ISimpleObject MappingTypeObjectPlain = mappingObject.SubObjectList.AddSubObject(0, "Number of Entries",
                    ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO);
                MappingTypeObjectPlain.ObjectRange = new ObjectLimits("0x00", "0x80");
                MappingTypeObjectPlain.DefaultValue = "0x" + mappingObject.SubObjectList.HighestSubIndex.ToString("X");
            }
            return mappingObject;
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // MemberwiseClone keeps the same SRDO reference. Only the two mapping entries are
            // copied, so the clone still counts as part of the original SRDO for uiStartBit.
            SRDOMapping mapping = MemberwiseClone() as SRDOMapping;
            if (mapping != null)
            {
                mapping.MappingPlainObject = MappingPlainObject.Clone() as PDOMappingEntry;
                mapping.MappingInverseObject = MappingInverseObject.Clone() as PDOMappingEntry;
            }
            return mapping;
        }

        #endregion

        public bool ReadFromOD(CANObjectDictionary OD, ISimpleObject MappingPlainObject, ISimpleObject MappingInverseObject)
        {
            //init objects
            this.MappingPlainObject = new PDOMappingEntry();
            // Fresh entries replace any previous ones before reading. On failure the method
            // returns false and leaves the entries partly filled.
            this.MappingInverseObject = new PDOMappingEntry();

            if (!this.MappingPlainObject.ReadFromOD(OD, MappingPlainObject))
                return false;

            if (!this.MappingInverseObject.ReadFromOD(OD, MappingInverseObject))
                return false;
            return true;
        }

        public bool SaveToOD(CANObjectDictionary OD, CODB_Database database, uint uiMappingIndex, byte byPlainMappingSubIdx)
        {
            // The mapping index must lie in 0x1381 to 0x13C0. The plain sub-index must be odd,
            // because the inverse entry is written to the next even one: pair 1/2, pair 3/4 and so
            // on.
            if (uiMappingIndex < 0x1381u || uiMappingIndex > 0x13C0u)
                throw new ArgumentOutOfRangeException("uiMappingIndex", "No valid uiMappingIndex!");

            if (byPlainMappingSubIdx % 2 == 0)
                throw new ArgumentOutOfRangeException("byPlainMappingSubIdx", "No valid byPlainMappingSubIdx!");

            //write mapping object itself
            var mappingObject = OD.GetObject(uiMappingIndex) as IStructuredObject;
            if (mappingObject == null)
            {
                // A missing mapping object is created with the owning SRDO's owner.
                mappingObject = CreateSRDOMappingObject(OD, database, uiMappingIndex, this.SRDO.eOwner);
            }
            // Both entries are saved first, so sub 0 gets the sub-object count including the pair
            // just saved and excluding sub 0 itself.
            bool bSaved = MappingPlainObject.SaveToOD(OD, database, uiMappingIndex, byPlainMappingSubIdx) &&
                          MappingInverseObject.SaveToOD(OD, database, uiMappingIndex, (byte) (byPlainMappingSubIdx + 1));
            // If the plain entry fails to save, && skips the inverse entry, but sub 0 is still
            // recounted.
            mappingObject.SubObjectList.GetSubObject(0).DefaultValue = EDSHelper.ConvertStringAsHex((ulong)(mappingObject.SubObjectList.Count - 1), 2);


            return bSaved;
        }

        /// <summary>
        /// Builds an entry for the counterpart of the given entry's object: same normalized name,
        /// same data type, and writeable when the direction is RX. Returns null when there is no
        /// source object or no candidate. Any exception, including First() finding nothing, also
        /// yields null.
        /// </summary>
        private static PDOMappingEntry GetSuitableMapping(SafetyCANSlaveParameter slaveParams, PDOMappingEntry mapping, InformationDirection Direction)
        {
            PDOMappingEntry map = null;
            if (mapping != null && mapping.MappedObj != null)
            {
                try
                {
                    ISimpleObject matchingInverseObject = slaveParams.SRDOMappingFinder.GetMatchingSRDOMappingObject(mapping.MappedObj, Direction);
                    if (matchingInverseObject != null)
                    {
                        map = new PDOMappingEntry()
                        {
                            stMappingName = matchingInverseObject.ParameterName,
                            uiMappedIndex = matchingInverseObject.Index,
                            byMappedSubIdx = (byte) ((matchingInverseObject.SubIndex < 0) ? 0 : matchingInverseObject.SubIndex),
                            byBitSize = (byte) (matchingInverseObject.DataType.GetDataTypeSize()*8),
                            MappedObj = matchingInverseObject
                        };
                    }
                }
                catch
                {
                }
            }
            return map;
        }

        /// <summary>
        /// The plain entry is looked up from the existing inverse entry, and the inverse entry from
        /// the plain one, with the direction taken from the owning SRDO.
        /// </summary>
        internal PDOMappingEntry GetSuitablePlainObject(SafetyCANSlaveParameter slaveParams)
        {
            return GetSuitableMapping(slaveParams, MappingInverseObject, SRDO.InformationDirection);
        }
        internal PDOMappingEntry GetSuitableInverseObject(SafetyCANSlaveParameter slaveParams)
        {
            return GetSuitableMapping(slaveParams, MappingPlainObject, SRDO.InformationDirection);
        }
    }
}
