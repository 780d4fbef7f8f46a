/*
 * A device message that also names the property it concerns.
 */
namespace DeviceBinding.Verifiers
{
    public interface IPropertyMessage : IDeviceMessage
    {
        string PropertyName { get; }
    }
}
