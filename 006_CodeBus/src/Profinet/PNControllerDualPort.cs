using CodeObject;

namespace CodeBus.Profinet
{
    /// <summary>
    /// PN-Controller双口卡的标识
    /// </summary>
    public static class PNControllerDualPort
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 80;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "1026 0001";
        /// <summary>
        /// 设备名称
        /// </summary>
        public const string DeviceName = "PN-Controller Dual-port";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
