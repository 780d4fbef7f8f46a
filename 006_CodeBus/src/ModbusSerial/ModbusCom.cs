using CodeObject;

namespace CodeBus.ModbusSerial
{
    /// <summary>
    /// ModbusCom提供Modbus通讯服务
    /// </summary>
    public static class ModbusCom
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 92;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "0000 0001";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
