/*
 * Declares a value converter that tries to parse a string input into a raw object, reporting
 * success as a bool.
 */
namespace OEMSettings.Converters
{
    internal interface IScalarConverter : IValueConverter
    {
        bool TryParseValue(string input, out object rawValue);
    }
}
