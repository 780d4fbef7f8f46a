/*
 * Formats and parses 32-bit integers through string interpolation and int.TryParse, which both use
 * the current culture.
 */
namespace CdsObjectsHelper.Devices.Values.BuildInConverters.Elementaries
{
    internal class IntConverter : IValueConverter<int>
    {
        public string Format(int value)
        {
            return $"{value}";
        }

        public bool TryParse(string value, out int result)
        {
            return int.TryParse(value, out result);
        }
    }
}
