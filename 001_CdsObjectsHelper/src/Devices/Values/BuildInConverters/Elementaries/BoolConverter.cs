/*
 * Converts booleans to and from parameter text. Parsing accepts true or false in any letter case,
 * and also the integers 0 and 1.
 */
namespace CdsObjectsHelper.Devices.Values.BuildInConverters.Elementaries
{
    using System;
    using System.Globalization;

    internal class BoolConverter : IValueConverter<bool>
    {
        #region Fields

        private readonly IntConverter intConverter = new IntConverter();

        #endregion

        public string Format(bool value)
        {
            // bool.ToString gives True or False, so Format writes TRUE or FALSE.
            return value.ToString(CultureInfo.InvariantCulture).ToUpperInvariant();
        }

        public bool TryParse(string value, out bool result)
        {
            if (bool.TryParse(value, out result))
            {
                return true;
            }

            if (!this.intConverter.TryParse(value, out int temp))
            {
                return false;
            }

            // Only 0 and 1 count. For example, 2 parses as an int but is rejected here, and result
            // stays false.
            if (temp != 0 && temp != 1)
            {
                return false;
            }

            result = temp != 0;
            return true;
        }
    }
}
