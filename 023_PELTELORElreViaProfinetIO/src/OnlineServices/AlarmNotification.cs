using System;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    /// <summary>
    /// An alarm a PROFINET device sent, as the controller reports it.
    /// </summary>
    internal class AlarmNotification
    {
        internal PNAlarmType AlarmType;
        internal ushort AlarmSpecifier;
        internal DateTime AlarmTime;
        internal ushort Slot;
        internal ushort Subslot;
        internal uint ModuleIdentNr;
        internal uint SubmoduleIdentNr;
        internal ushort USI;
        internal byte[] Data;

        internal bool hasUSI
        {
            get { return Data != null && Data.Length > 0; }
        }
    }
}
