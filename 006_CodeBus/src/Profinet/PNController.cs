using CodeObject;

namespace CodeBus.Profinet
{
    /// <summary>
    /// PN-Controller的标识
    /// </summary>
    public static class PNController
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 80;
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
