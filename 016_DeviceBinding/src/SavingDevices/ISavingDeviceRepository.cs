/*
 * Returns the saving device for a binding under a given save mode.
 */
namespace DeviceBinding.SavingDevices
{
    public interface ISavingDeviceRepository
    {
        ISavingDevice GetSavingDevice2(IDeviceBinding deviceBinding, SaveMode saveMode);
    }
}
