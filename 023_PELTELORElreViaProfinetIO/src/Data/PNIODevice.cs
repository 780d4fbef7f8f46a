using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Configuration of one PROFINET object (master, device, module or submodule) as the
    /// config controller keeps it in sync with the device objects of a project.
    /// </summary>
    internal class PNIODevice
    {
        internal Guid guid;
        internal int projectHandle;
        internal string deviceName;
        internal int deviceIndex;
        internal bool isPNIO2;
        internal bool modified;
        internal bool reload;
        internal bool checkModified;
        internal bool checkReload;
        internal bool mappingPossible;
        internal List<Submodule> internalSubmodules = new List<Submodule>();
        internal List<SubmoduleConfig> submoduleDevices = new List<SubmoduleConfig>();
        internal ushort[] subslots = new ushort[0];
        internal List<Guid> mappedDevices = new List<Guid>();
    }
}
