/*
 * Holds plain data classes for IO channel descriptions and nested parameter sections, plus static
 * helpers that turn numbers and access enums into text. ConvertStringAsHex formats a value as
 * zero-padded upper-case hex with a 0x prefix. ConvertDataTypeclass reuses it with a fixed width
 * of four digits. ConvertAccessType maps access enum values to short lowercase codes.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public class IoChannelDescription : IIoChannelDescription
    {
        #region IIOChannelDescription Members

        public bool Safety { get; set; }

        public ChannelType IOChannelType { get; set; }

        public string stName { get; set; }

        public string stDescription { get; set; }

        public string stDataType { get; set; }

        public IParameterSection Section { get; set; }

        public VariableMapping VariableMapping { get; set; }

        public List<VariableMapping> SubVariableMapping { get; set; }

        #endregion
    }

    public class IoChannelSection : IParameterSection
    {
        private IoChannelSection _parent;

        #region IIOChannelSection Members

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public IParameterSection Section
        {
            get
            {
                return _parent;
            }
            set
            {
                // The `as` cast stores null for any IParameterSection that is not an
                // IoChannelSection, so the getter then returns null rather than the value that was
                // assigned.
                _parent = value as IoChannelSection;
            }
        }  

        #endregion
    }

    public static class EDSHelper
    {
        /// <summary>
        /// converts the passed unsigned value to string with prefix '0x', and formatted with specified width
        /// </summary>
        /// <param name="ulValue">value to be converted</param>
        /// <param name="nWidth">width with which the string needs to be formatted</param>
        /// <returns>converted string</returns>
        public static string ConvertStringAsHex(UInt64 ulValue, int nWidth)
        {
            // Example: 255 with width 4 gives "FF", padded to "00FF", returned as "0x00FF".
            // PadLeft never truncates, so 0x12345 with width 4 keeps all five digits.
            return "0x" + ulValue.ToString("X").PadLeft(nWidth, '0');
        }

        //Function to convert the AccessType to String
        
        public static string ConvertAccessType(AccessTypes access)
        {
            switch (access)
            {
                case AccessTypes.ACCESS_RO:
                    return "ro";
                case AccessTypes.ACCESS_WO:
                    return "wo";                   
                case AccessTypes.ACCESS_RW:
                    return "rw";
                case AccessTypes.ACCESS_RWR:
                    return "rwr";
                case AccessTypes.ACCESS_RWW:
                    return "rww";
                case AccessTypes.ACCESS_CONST:
                    return  "const";
                // An access value with no case here gives an empty string instead of an exception.
                default: return string.Empty;                   
            }            

        }

        public static string ConvertDataTypeclass(DataTypes typeClass)
        {
            // The enum's numeric value is written as four hex digits, e.g. 7 becomes "0x0007".
            return ConvertStringAsHex((ulong)typeClass, 4);
        }
    }   
}
