using CodeObject;

namespace CodeBus.IEC61850
{
    /// <summary>
    /// IEC61850Server提供IEC61850标准的服务
    /// </summary>
    public static class IEC61850Server
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 512;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "160E 0001";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
