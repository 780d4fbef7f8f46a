using CodeObject;

namespace CodeBus.ModbusTCP
{
    /// <summary>
    /// ModbusMaster提供Modbus主站的服务
    /// </summary>
    public static class ModbusMaster
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 88;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "0000 0003";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
