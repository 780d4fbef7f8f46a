/*
 * Combinable CPU feature flags; Any uses bit 30, and All equals Any.
 */
using System;

namespace NextoSet
{
    [Flags]
    public enum TargetCpuFeatures
    {
        None = 0,
        SingleCpu = 1 << 0,
        RedundancyCpu = 1 << 1,
        RedundancyCluster = 1 << 2,
        Any = 1 << 30,
        All = Any
    }
}
