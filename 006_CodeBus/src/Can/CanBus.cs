using CodeObject;

namespace CodeBus.Can
{
    /// <summary>
    /// CanBus提供CAN总线的通讯功能。
    /// </summary>
    public static class CanBus
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        public const string InterfaceName = "Common.CANbus";
        /// <summary>
        /// 设备类型
        /// </summary>
        public const int DeviceType = 15;

        /// <summary>
        /// 设备标号
        /// </summary>
        public const string DeviceId = "181015";

        /// <summary>
        /// 设备标识
        /// </summary>
        public static readonly DeviceLook DeviceLook = DeviceLook.CreateDeviceLook(DeviceType, DeviceId);
    }
}
