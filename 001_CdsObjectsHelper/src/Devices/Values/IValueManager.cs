namespace CdsObjectsHelper.Devices.Values
{
    /// <summary>
    /// Gives the converter registered for a value type.
    /// </summary>
    public interface IValueManager
    {
        IValueConverter<TValue> GetConverter<TValue>();
    }
}
