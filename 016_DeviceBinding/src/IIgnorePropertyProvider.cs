/*
 * Answers, per device binding, whether to ignore a property; the result is nullable.
 */
namespace DeviceBinding
{
    public interface IIgnorePropertyProvider
    {
        bool? IgnoreProperty(IDeviceBinding deviceBinding);
    }
}
