using System;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Tells whether the PROFINET devices are now monitored online.
    /// </summary>
    public class DeviceStatusEventArgs : EventArgs
    {
        public bool Online { get; private set; }

        public DeviceStatusEventArgs(bool online)
        {
            this.Online = online;
        }
    }
}
