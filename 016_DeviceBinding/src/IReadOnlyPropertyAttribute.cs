/*
 * Gives an index and decides, per binding, whether a property is read-only.
 */
namespace DeviceBinding
{
    public interface IReadOnlyPropertyAttribute
    {
        int Index { get; }
        bool IsReadOnly(IDeviceBinding deviceBinding);
    }
}
