using CodeObject;

namespace CodeBus.Can
{
    /// <summary>
    /// CanOpenMgrMotion提供CANopen的管理通讯和运动控制服务
    /// </summary>
    public static class CanOpenMgrMotion
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 16;
        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "0000 1018";
        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
