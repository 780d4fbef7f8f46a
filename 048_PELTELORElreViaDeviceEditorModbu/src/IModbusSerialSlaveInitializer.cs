namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    /// <summary>
    /// The system interface under which the slave initializer is created with the other system
    /// instances.
    /// </summary>
    public interface IModbusSerialSlaveInitializer
    {
    }
}
