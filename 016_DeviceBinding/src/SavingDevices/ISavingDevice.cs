/*
 * Carries the device editor wrapper that is used while a device is saved.
 */
namespace DeviceBinding.SavingDevices
{
    using PELTELOR.ElreVia.Core.Objects;
    using DeviceBinding.ParameterBinding;

    public interface ISavingDevice
    {
        IDeviceEditorWrapper DeviceEditor { get; set; }
    }
}
