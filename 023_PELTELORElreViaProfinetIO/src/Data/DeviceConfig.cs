using System;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The configuration of a controller that works as a PROFINET device: its station name, the
    /// ethernet adapter it uses and its own module.
    /// </summary>
    internal class DeviceConfig
    {
        internal string StationName;
        internal Guid ethernetAdpaterGUID;
        internal string interfaceName;
        internal bool ethernetAdapterChangeIP;
        internal DeviceModule module;
        internal DiagManagerDevice diagManager;
    }
}
