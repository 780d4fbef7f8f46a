/*
 * Passes strings through unchanged in both directions, so parsing never fails, even for null.
 */
namespace CdsObjectsHelper.Devices.Values.BuiltInConverters
{
    internal class RawConverter : IValueConverter<string>
    {
        public string Format(string value)
        {
            return value;
        }

        public bool TryParse(string value, out string result)
        {
            result = value;
            return true;
        }
    }
}
