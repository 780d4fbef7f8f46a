/*
 * Builds error messages from a full format text, a short format text and arguments. Each message
 * is tied to a property name, a position with offset, a combined position, or nothing, and the
 * return type matches that target.
 */
namespace DeviceBinding.Verifiers
{
    public interface IDeviceMessager
    {
        IPropertyMessage CreateError(string propertyName, string textFormatFull, string textFormatShort, params object[] textArgs);
        IPositionalMessage CreateError(long position, short positionOffset, string textFormatFull, string textFormatShort, params object[] textArgs);
        IPositionalMessage CreateError(long combinedPosition, string textFormatFull, string textFormatShort, params object[] textArgs);
        IDeviceMessage CreateError(string textFormatFull, string textFormatShort, params object[] textArgs);
    }
}
