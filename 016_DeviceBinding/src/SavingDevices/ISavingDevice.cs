namespace DeviceBinding.SavingDevices
{
    using _3S.ElreVia.Core.Objects;
    using DeviceBinding.ParameterBinding;

    /// <summary>
    /// Editor chosen to receive writes for a save.
    /// </summary>
    public interface ISavingDevice
    {
        IDeviceEditorWrapper DeviceEditor { get; set; }
    }
}
