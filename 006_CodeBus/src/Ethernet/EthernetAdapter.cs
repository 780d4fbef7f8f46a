using CodeObject;

namespace CodeBus.Ethernet
{
    /// <summary>
    /// EthernetAdapter提供以太网接口。
    /// </summary>
    public static class EthernetAdapter
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        public const string InterfaceName = "Common.Ethernet";
        /// <summary>
        /// 接口类型
        /// </summary>
        public const int Category = 111;
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 110;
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
