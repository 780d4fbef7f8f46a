/*
 * Converts any enum type. Formatting writes the member's number, and parsing accepts a defined
 * member name or a defined number.
 */
namespace CdsObjectsHelper.Devices.Values.BuiltInConverters.Enums
{
    using System;
    using System.Globalization;

    internal class EnumByIntConverter<TEnum> : IValueConverter<TEnum>
        where TEnum : struct, Enum
    {
        private readonly BuildInConverters.Elementaries.IntConverter intConverter = new BuildInConverters.Elementaries.IntConverter();

        public string Format(TEnum value)
        {
            int data = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return this.intConverter.Format(data);
        }

        public bool TryParse(string value, out TEnum result)
        {
            // Enum.TryParse also accepts numbers and flag combinations. IsDefined rejects results
            // that are not single members, for example 99, or "A, B" on a flags enum.
            if (Enum.TryParse(value, out result) && Enum.IsDefined(typeof(TEnum), result))
            {
                return true;
            }

            // In the second attempt the text is read as an int and kept only if it is a defined
            // value. For example, 2 becomes the member whose value is 2.
            if (this.intConverter.TryParse(value, out int parsedValue) && Enum.IsDefined(typeof(TEnum), parsedValue))
            {
                result = (TEnum)Enum.ToObject(typeof(TEnum), parsedValue);
                return true;
            }

            result = default;
            return false;
        }
    }
}
