namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// Parses parameter text through the registered value converters.
    /// </summary>
    public interface IValueParser
    {
        bool TryParseInt32(string value, out int result);

        bool TryParseBool(string value, out bool result);
    }
}
