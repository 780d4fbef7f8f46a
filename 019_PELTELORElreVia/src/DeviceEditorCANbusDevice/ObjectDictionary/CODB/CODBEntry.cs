/*
 * Holds one object dictionary row read from a profile file. A main object (sub index -1) keeps its
 * sub entries in lChilds, keyed by sub index. Clone copies that tree, so a copied object can be
 * given a new index without touching the source.
 */
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    public class CODBEntry : ICloneable
    {
        private uint _uiIndex;
        public uint uiIndex
        {
            get
            {
                return this._uiIndex;
            }
            // Setting the index also sets it on every sub entry, so a cloned tree moved to a new
            // index stays consistent.
            set
            {
                _uiIndex = value;
                foreach (var item in this.lChilds.Values)
                {
                    item.uiIndex = value;
                }
            }
        }
        /// <summary>
        /// -1 marks a main object; sub entries hold their sub index 0 to 255 here.
        /// </summary>
        public int iSubIndex = -1;

        public string stParameterName;
        public string stUnit;
        public string stObjectType;
        public ValueAttribute eObjectTypeAttribute;
        public string stDataType;
        public ValueAttribute eDataTypeAttribute;
        public string stAccessType;
        public ValueAttribute eAccessTypeAttribute;
        public string stMinElements;
        public ValueAttribute eMinElementsAttribute;
        public string stMaxElements;
        public ValueAttribute eMaxElementsAttribute;
        public string stLowLimit;
        public ValueAttribute eLowLimitAttribute;
        public string stHighLimit;
        public ValueAttribute eHighLimitAttribute;
        public string stDefaultValue;
        public ValueAttribute eDefaultValueAttribute;
        public LList<string> lDefaultValues = new LList<string>();
        public bool bPDOMappable;
        public ValueAttribute ePDOMappableAttribute;
        public string stCondition;

        public ObjectKind eObjectKind;

        public SortedList<uint, CODBEntry> lChilds = new SortedList<uint, CODBEntry>();


        /// <summary>
        /// lChilds is briefly set to null so that MemberwiseClone does not copy the list reference
        /// into the clone. The original list is then restored, and each child is cloned recursively
        /// into a new list keyed by its own iSubIndex.
        /// </summary>
        public object Clone()
        {
            var tmp = lChilds;
            this.lChilds = null;
            var clone = (CODBEntry)MemberwiseClone();
            this.lChilds = tmp;

            clone.lChilds = new SortedList<uint, CODBEntry>();
            foreach (var item in this.lChilds.Values)
            {
                clone.lChilds.Add((uint)item.iSubIndex, (CODBEntry)item.Clone());
            }

            return clone;
        }
    }
}
