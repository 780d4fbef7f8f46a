using CodeObject;

namespace CodeBus.ModbusSerial
{
    /// <summary>
    /// ModbusMaster提供标准Modbus主站的功能
    /// </summary>
    public static class ModbusMaster
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 90;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "0000 0002";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
