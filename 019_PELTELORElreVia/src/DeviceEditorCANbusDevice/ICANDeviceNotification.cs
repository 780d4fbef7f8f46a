namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>
    /// The system interface under which the CANopen local device's notifications are registered.
    /// </summary>
    public interface ICANDeviceNotification
    {
    }
}
