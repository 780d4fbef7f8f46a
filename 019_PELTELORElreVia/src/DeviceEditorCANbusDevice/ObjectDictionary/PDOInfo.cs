using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Scans the RPDO communication range 0x1400..0x15FF and the TPDO range 0x1800..0x19FF of an
    /// object dictionary.
    /// </summary>
    public class PDOInfo
    {
        //stores the number of TPDOs in the OD
        public uint uiNrOfTxPDOs;
        /// <summary>
        /// Counts every index in the range, so it becomes 0x200 once any TPDO exists and 0
        /// otherwise.
        /// </summary>
        public uint uiNrOfTxPDOsWithGaps;

        //stores the index (sortedlist is realize as dictionary so the order remains also after deleting a
        //item in the list) and the comm. and mapping index of the TPDO 
        public SortedList<uint, PDOObject> lTxPDOList;

        //stores the number of RPDOs in the OD
        public uint uiNrOfRxPDOs;
        public uint uiNrOfRxPDOsWithGaps;

        //stores the index (sortedlist is realize as dictionary so the order remains also after deleting a
        //item in the list) and the comm. and mapping index of the RPDO 
        public SortedList<uint, PDOObject> lRxPDOList;

        public PDOInfo(CANObjectDictionary OD)
        {
            //set datasource
            this.OD = OD;
            uiNrOfRxPDOs = 0;
            uiNrOfTxPDOs = 0;
            uiNrOfRxPDOsWithGaps = 0;
            uiNrOfTxPDOsWithGaps = 0;

            //create data objects
            lRxPDOList = new SortedList<uint, PDOObject>();
            //iterate from 0x1400 to 1600
            for (uint c = 0x1400; c <= 0x15ff; c++)
            {
                // The count with gaps covers all 0x200 slots whenever at least one RPDO exists.
                uiNrOfRxPDOsWithGaps++;
                // An object only counts as a PDO when ReadFromOD succeeds.
                if (OD.GetObject(c) != null)
                {
                    PDOObject pdoObj = new PDOObject();
                    //load all informations from the OD
                    if (pdoObj.ReadFromOD(OD, c))
                    {
                        //add to the list
                        lRxPDOList.Add(c, pdoObj);
                        uiNrOfRxPDOs++;
                    }
                }
            }

            if(uiNrOfRxPDOs == 0)
                uiNrOfRxPDOsWithGaps = 0;

            //create data objects
            lTxPDOList = new SortedList<uint, PDOObject>();
            //iterate from 0x1800 to 1A00
            for (uint c = 0x1800; c <= 0x19ff; c++)
            {
                // A failure while reading one TPDO skips that index, whereas the RPDO loop lets
                // the exception propagate.
                try
                {
                    uiNrOfTxPDOsWithGaps++;
                    if (OD.GetObject(c) != null)
                    {
                        PDOObject pdoObj = new PDOObject();

                        //load all informations from the OD
                        if (pdoObj.ReadFromOD(OD, c))
                        {
                            //add to the list
                            lTxPDOList.Add(c, pdoObj);
                            uiNrOfTxPDOs++;
                        }
                    }
                }
                catch
                {
                }

            }
            if (uiNrOfTxPDOs == 0)
                uiNrOfTxPDOsWithGaps = 0;
        }

        //contains the OD
        public CANObjectDictionary OD { get; }

        /// <summary>
        /// Returns the first free index after the contiguous run starting at 0x1400; for example
        /// with 0x1400, 0x1401 and 0x1403 present it returns 0x1402.
        /// </summary>
        public uint GetNextFreeRxPDOIdx()
        {
            uint uiIdx = 0x1400;
            foreach (KeyValuePair<uint, PDOObject> kvp in lRxPDOList)
            {
                if (kvp.Value.uiIndex != uiIdx)
                    break;
                uiIdx++;
            }
            return uiIdx;
        }

        public uint GetNextFreeTxPDOIdx()
        {
            uint uiIdx = 0x1800;
            foreach (KeyValuePair<uint, PDOObject> kvp in lTxPDOList)
            {
                if (kvp.Value.uiIndex != uiIdx)
                    break;
                uiIdx++;
            }
            return uiIdx;
        }
    }
}
