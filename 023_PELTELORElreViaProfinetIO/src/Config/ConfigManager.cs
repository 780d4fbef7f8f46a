using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Loads the PROFINET configurations from the device objects of a project and writes changed
    /// settings back to them.
    /// </summary>
    internal class ConfigManager
    {
        /// <summary>
        /// The input and output data lengths of a device, and the bytes of their IOxS.
        /// </summary>
        internal class IODataLen
        {
            internal int inputLen;
            internal int outputLen;
            internal int inIOxS;
            internal int outIOxS;
        }
    }
}
