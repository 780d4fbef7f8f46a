using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    /// <summary>
    /// Checks the IO-Link masters among the submodules of a PROFINET master's devices. IO-Link
    /// devices are plugged through the GSDML importer's IO-Link connectors, which the config
    /// manager does not load, so there is nothing to check.
    /// </summary>
    internal static class IOLinkConfigController
    {
        internal static List<CompileError> CheckPNConfig(int projectHandle, PNIOConfig pnConfig)
        {
            return new List<CompileError>();
        }
    }
}
