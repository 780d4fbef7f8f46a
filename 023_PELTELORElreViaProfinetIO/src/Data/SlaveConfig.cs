using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A PROFINET device below a master, with its modules.
    /// </summary>
    internal class SlaveConfig : PNDevice
    {
        internal SlaveParams slaveParams = new SlaveParams();
        internal PNIODeviceID PNIODeviceID = new PNIODeviceID();
        internal Module module = new Module();
        internal List<ModuleConfig> moduleDevices = new List<ModuleConfig>();
        internal ushort[] slots = new ushort[0];
        internal bool hasExplicitCon;
        internal bool isInitialized;

        /// <summary>
        /// The communication settings of the device: its station name and IP settings.
        /// </summary>
        internal PNIODeviceID slaveCom
        {
            get { return PNIODeviceID; }
        }
    }
}
