using System;

namespace UIFactory.Modbus
{
    /// <summary>
    /// Modbus 频道编辑 事件参数（可以编辑New，Update）
    /// </summary>
    public class ModbusChannelEditEventArgs : EventArgs, IModbusChannelPageEventArgs
    {
        /// <summary>
        /// Id of the channel parameter to create or update.
        /// </summary>
        public long ParameterId { get; set; }
    }
}
