using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Reads the MRP ring domains of a master. A master connector keeps no ring domains in the
    /// parameters the config manager knows, so a master has none.
    /// </summary>
    internal static class MRPConfigController
    {
        internal static List<DomainConfig> LoadDomains(IConnector masterConnector)
        {
            return new List<DomainConfig>();
        }
    }
}
