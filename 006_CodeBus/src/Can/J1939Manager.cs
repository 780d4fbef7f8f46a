using CodeObject;

namespace CodeBus.Can
{
    /// <summary>
    /// Its device code also appears under other types, so type 24 keeps this key distinct.
    /// </summary>
    public static class J1939Manager 
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 24;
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
