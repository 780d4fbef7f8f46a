using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A station of a PROFINET network (the master or a device): its name, interfaces and ports.
    /// </summary>
    internal class PNDevice : PNIODevice, IPNIODevice
    {
        Guid IPNIODevice.ObjectGuid
        {
            get { return guid; }
        }

        string IPNIODevice.StationName
        {
            get { return StationName; }
        }

        internal string StationName;
        internal IDeviceIdentification deviceID;
        internal bool exclude;
        internal bool IsIRT;
        internal List<PDevConfig> pdevs = new List<PDevConfig>();
        internal List<PDevConfig> pdevsR = new List<PDevConfig>();
    }
}
