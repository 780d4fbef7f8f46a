/*
 * Hands out a typed value converter chosen by the generic type argument.
 */
namespace CdsObjectsHelper.Devices.Values
{
    public interface IValueConverters
    {
        IValueConverter<TValue> GetConverter<TValue>();
    }
}
