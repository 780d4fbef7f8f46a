using System;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A safety device that a PROFINET device or module is logically mapped to.
    /// </summary>
    internal class SafetyConfig
    {
        internal Guid deviceGuid;
        internal int connectorId;
    }
}
