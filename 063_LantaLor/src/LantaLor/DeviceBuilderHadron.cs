namespace LantaLor
{
    /// <summary>
    /// The Hadron devices of this library: the diagram editor's DeviceBuilder is given their
    /// assembly (through this type) to find their device types.
    /// </summary>
    public static class DeviceBuilderHadron
    {
        /// <summary>
        /// The family of the Hadron devices.
        /// </summary>
        public const int HadronFamilyId = Evsatro.Devices.DeviceCategories.HadronFamilyId;
    }
}
