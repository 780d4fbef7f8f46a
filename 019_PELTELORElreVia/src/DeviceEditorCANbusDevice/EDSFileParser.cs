/*
 * Plain data holders for PDO information: mapping entries, the PDO they belong to, and that PDO's
 * communication values. GetMappingSize adds up the entry lengths.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public class PDOMapping
    {
        public uint uiIndex;
        public UInt16 usSubIndex;
        public uint uiLength;
        public string stName;
        public string stDataType;
        public string stDescription;
        public string stIOMapping;
    }

    public class PDOEntry
    {
        public PDOData pdodata;

        public string stGenericCobID;

        public uint uiPDOIndex;

        public uint uiNumberOfPdoMapping;

        /// <summary>
        /// Expected to hold only PDOMapping items, because GetMappingSize casts each element to
        /// PDOMapping in its foreach.
        /// </summary>
        public ArrayList pdomapping = new ArrayList();

        public string stDeviceName;

        /// <summary>
        /// Sums uiLength over all mappings and returns 0 for an empty list. Example: entries of 8,
        /// 16 and 32 give 56.
        /// </summary>
        public uint GetMappingSize
        {
            get
            {
                uint length = 0;
                foreach (PDOMapping mapping in this.pdomapping)
                {
                    length += mapping.uiLength;
                }
                return length;
            }
        }
    }

    public class PDOData
    {
        public uint uiCobID;
        public UInt16 usTransmissionType;
        public uint uiInhibitTime;
        public uint uiEventTimer;
        public uint uiTransmissionMinValue;
        public uint uiTransmissionMaxValue;
    }
}
