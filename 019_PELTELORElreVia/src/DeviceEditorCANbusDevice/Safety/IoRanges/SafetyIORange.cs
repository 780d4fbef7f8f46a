/*
 * Holds one safety I/O range: the base range data plus a list of SRDO objects, created empty by
 * the constructor, and an inverse index.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.IoRanges
{
    public class SafetyIoRange : DeviceEditorCANbusDevice.IoRanges.IoRangeBase
    {
        public SafetyIoRange(string stRangeName, string stDatatype)
          : base(stRangeName, stDatatype)
        {
            lSrdos = new List<Safety.ObjectDictionary.SRDOObject>();
        }

        public List<ObjectDictionary.SRDOObject> lSrdos;

        public uint uiInverseIndex;
    }
}
