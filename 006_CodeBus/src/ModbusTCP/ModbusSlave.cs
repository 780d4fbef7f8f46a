using CodeObject;

namespace CodeBus.ModbusTCP
{
    /// <summary>
    /// ModbusSlave提供Modbus从站的服务
    /// </summary>
    public static class ModbusSlave
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 115;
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
