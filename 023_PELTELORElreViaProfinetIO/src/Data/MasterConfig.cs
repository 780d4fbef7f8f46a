using System;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The settings of a PROFINET master: its station name, ethernet adapter, the library and
    /// function block its devices get, and the IOxS settings of their submodules.
    /// </summary>
    internal class MasterConfig : IMasterConfig
    {
        public string StationName { get; set; }
        internal Guid ethernetAdpaterGUID;
        internal string requiredLib;
        internal string slaveFB;
        internal IOxSSettings ioxs = new IOxSSettings();
        internal bool createSwappingInfo;
    }
}
