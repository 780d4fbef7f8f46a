using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>
    /// class for using SDOs with CANops Manager
    /// </summary>
    public class SDOParameter : ICloneable
    {
        /// <summary>
        /// string for the dictionary name, this is not allowed to change after creation
        /// </summary>
        public readonly string stRangeName;

        /// <summary>
        /// this field cound enlongen the dictionary name
        /// </summary>
        public int nCount;

        /// <summary>
        /// access type like "const, wo, rw, ro"
        /// </summary>
        public SdoAccessType AccessType { get; set; }

        /// <summary>
        /// the datatype as string
        /// </summary>
        public readonly string stDatatype;

        /// <summary>
        /// a default index for the creation in the CAN-Device
        /// </summary>
        public uint uiIndex;

        /// <summary>
        /// SDOParameter Constructor
        /// </summary>
        /// <param name="stRangeName">this is not allowed to change after creation</param>
        /// <param name="stDatatype">this is not allowed to change after creation</param>
        public SDOParameter(string stRangeName, string stDatatype)
        {
            this.nCount = 0;
            this.stRangeName = stRangeName;
            this.stDatatype = stDatatype;
        }

        /// <summary>
        /// Compares access type, data type, range name and count. uiIndex is ignored, so parameters
        /// at different indexes can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SDOParameter)
            {
                SDOParameter param = obj as SDOParameter;
                return (this.AccessType            == param.AccessType 
                        && this.stDatatype         == param.stDatatype 
                        && this.stRangeName        == param.stRangeName 
                        && this.nCount             == param.nCount);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Uses only the two readonly strings, so the hash stays stable when count or access
            // type change. Both strings must be non-null here.
            return this.stRangeName.GetHashCode() ^ this.stDatatype.GetHashCode();
        }

        public object Clone()
        {
            // Shallow copy: the strings are shared and the value fields are copied, so changing
            // the clone's count leaves the original unchanged.
            return this.MemberwiseClone();
        }
    }
}
