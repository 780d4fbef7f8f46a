using System;
using System.ComponentModel;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    /// <summary>
    /// Converts an unsigned integer of the property grid: entered in decimal or in hex (0x or 16#), shown in hex when
    /// bHex is set. A string property keeps its text; other properties get the value as uint.
    /// </summary>
    public class UnsignedIntegerConverter : TypeConverter
    {
        private readonly bool _bHex;

        public UnsignedIntegerConverter(bool bHex = false)
        {
            _bHex = bHex;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stValue = value as string;
            if (stValue == null)
                return base.ConvertFrom(context, culture, value);
            stValue = stValue.Trim();
            if (stValue.Length == 0 && context?.PropertyDescriptor?.PropertyType == typeof(string))
                return stValue;
            uint uiValue = Parse(stValue);
            return context?.PropertyDescriptor?.PropertyType == typeof(string) ? (object)stValue : uiValue;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && !(value is string))
            {
                ulong ulValue = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                return _bHex ? "16#" + ulValue.ToString("X", CultureInfo.InvariantCulture) : ulValue.ToString(CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The value of a decimal or hex (0x, 16#) text; a FormatException for any other.
        /// </summary>
        public static uint Parse(string stValue)
        {
            string stText = stValue.Trim().Replace("_", string.Empty);
            if (stText.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || stText.StartsWith("16#", StringComparison.Ordinal))
                return uint.Parse(stText.Substring(stText.IndexOfAny(new[] { 'x', 'X', '#' }) + 1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            return uint.Parse(stText, NumberStyles.None, CultureInfo.InvariantCulture);
        }
    }
}
