using CodeObject;

namespace CodeBus.Ethercat
{
    /// <summary>
    /// EthercatMaster提供EtherCAT主站的通讯服务
    /// </summary>
    public static class EthercatMaster
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 64;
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
