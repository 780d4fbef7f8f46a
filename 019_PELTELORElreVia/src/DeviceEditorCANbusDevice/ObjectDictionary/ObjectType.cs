namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Indices of the mandatory objects of a CANopen object dictionary (CiA 301).
    /// </summary>
    public enum ObjectType : uint
    {
        DEVICE_TYPE_OBJECT = 0x1000,
        ERROR_REGISTER = 0x1001,
        IDENTITY_OBJECT = 0x1018
    }
}
