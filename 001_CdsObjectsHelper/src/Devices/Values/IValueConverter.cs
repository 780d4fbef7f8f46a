namespace CdsObjectsHelper.Devices.Values
{
    /// <summary>
    /// Turns a parameter's text into a typed value and back.
    /// </summary>
    public interface IValueConverter<TValue>
    {
        string Format(TValue value);

        bool TryParse(string value, out TValue result);
    }
}
