using CodeObject;

namespace CodeBus.Ethercat
{
    /// <summary>
    /// EthercatMasterMotion提供EtherCAT主站的通讯及运动控制服务
    /// </summary>
    public static class EthercatMasterMotion
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 64;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "0000 1002";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
