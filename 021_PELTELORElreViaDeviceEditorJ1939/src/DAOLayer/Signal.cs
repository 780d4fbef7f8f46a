/*
 * Holds one J1939 signal definition: its number, texts, bit size and byte order, data type, and
 * min, max, scaling and offset values. It may also carry a PGLink naming the group and bit
 * position it is placed at. IsEqual decides whether two definitions match, which the SQLite access
 * code uses to reuse a stored row instead of inserting a copy.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    [Serializable]
    public class Signal
    {
        [Serializable]
        public class PGLink
        {
            public uint Pgn { get; set; }
            public ushort BitPos { get; set; }
            /// <summary>
            /// All fields are value types, so the member-wise clone is a full, independent copy.
            /// </summary>
            public PGLink DeepCopy()
            {
                return (PGLink)this.MemberwiseClone();
            }

            internal long _databaseId;
        }

        public virtual uint uiSPN { get; set; }
        public virtual string sName { get; set; } = string.Empty;
        public virtual string sDescription { get; set; } = string.Empty;
        public virtual string sUnit { get; set; } = string.Empty;
        public virtual bool bBigEndian { get; set; }
        public virtual ushort usBitSize { get; set; }
        public virtual J1939Datatype eDatatype { get; set; }
        public virtual double dMin { get; set; }
        public virtual double dMax { get; set; }
        public virtual double dScaling { get; set; }
        public virtual double dOffset { get; set; }
        public virtual PGLink Link { get; set; }

        /// <summary>
        /// Row id filled in by Signal_DAO_SQLite when reading a database of non-zero version or
        /// after saving; otherwise it stays zero.
        /// </summary>
        internal long _databaseId;

        public Signal()
        {
        }

        /// <summary>
        /// Compares only the definition fields and ignores Link and _databaseId, so the same signal
        /// placed in two groups counts as equal. Doubles are compared with Equals, so two NaN
        /// values match. A null argument throws.
        /// </summary>
        public bool IsEqual(Signal other)
        {
            return
                this.uiSPN == other.uiSPN &&
                this.sName == other.sName &&
                this.sDescription == other.sDescription &&
                this.sUnit == other.sUnit &&
                this.bBigEndian == other.bBigEndian &&
                this.usBitSize == other.usBitSize &&
                this.eDatatype == other.eDatatype &&
                this.dMin.Equals(other.dMin) &&
                this.dMax.Equals(other.dMax) &&
                this.dScaling.Equals(other.dScaling) &&
                this.dOffset.Equals(other.dOffset);
        }
    }
}
