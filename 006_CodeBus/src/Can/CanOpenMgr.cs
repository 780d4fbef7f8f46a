using CodeObject;

namespace CodeBus.Can
{
    /// <summary>
    /// Shares device type 16 with CanOpenMgrMotion, so only the device code tells their keys apart.
    /// </summary>
    public static class CanOpenMgr
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 16;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "181016";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
