namespace UIFactory.Modbus
{
    /// <summary>
    /// Names the parameter that a Modbus page asks the editor to edit.
    /// </summary>
    public interface IModbusChannelPageEventArgs
    {
        long ParameterId { get; }
    }
}
