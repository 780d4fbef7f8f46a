namespace CodeBase.Device
{
    /// <summary>
    /// Device type codes of the device descriptions that the project update looks for.
    /// </summary>
    public static class DeviceType
    {
        /// <summary>
        /// A controller runtime: the target device of a project.
        /// </summary>
        public const int Runtime = 4096;

        /// <summary>
        /// A controller described by its PLC logic.
        /// </summary>
        public const int PlcLogic = 4102;
    }
}
