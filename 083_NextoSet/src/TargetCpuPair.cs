/*
 * Immutable value linking a target device id to a CPU device id and type, labelled with a name and
 * feature flags.
 */
namespace NextoSet
{
    public readonly struct TargetCpuPair
    {
        /// <summary>
        /// The shorter constructor defaults the features to SingleCpu.
        /// </summary>
        public TargetCpuPair(string name, string targetDeviceId, string cpuDeviceId, int cpuDeviceType) :
            this(name, targetDeviceId, cpuDeviceId, cpuDeviceType, TargetCpuFeatures.SingleCpu)
        {
        }

        /// <summary>
        /// Arguments are stored without checks; default(TargetCpuPair) has null strings, type 0 and
        /// Features None.
        /// </summary>
        public TargetCpuPair(string name, string targetDeviceId, string cpuDeviceId, int cpuDeviceType,
            TargetCpuFeatures features)
        {
            Name = name;
            TargetDeviceId = targetDeviceId;
            CpuDeviceId = cpuDeviceId;
            CpuDeviceType = cpuDeviceType;
            Features = features;
        }

        public string Name { get; }

        public string CpuDeviceId { get; }

        public int CpuDeviceType { get; }

        public string TargetDeviceId { get; }

        public TargetCpuFeatures Features { get; }

        /// <summary>
        /// Returns only Name, so formatting a pair shows just its name, which may be null.
        /// </summary>
        public override string ToString() => Name;
    }
}
