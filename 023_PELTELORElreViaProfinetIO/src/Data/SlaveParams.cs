namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The communication parameters of a PROFINET device.
    /// </summary>
    internal class SlaveParams
    {
        internal ushort vendorID;
        internal ushort deviceID;
        internal ushort ObjectUUID_LocalIndex;
        internal ushort SendClock;
        internal ushort ReductionRatio;
        internal ushort WatchdogInterval;
        internal ushort RTClass;
    }
}
