namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A module of a controller that works as a PROFINET device, with the lengths of its I/O data.
    /// </summary>
    internal class DeviceModule
    {
        internal ushort slotNumber;
        internal uint identNr;
        internal int inputLen;
        internal int outputLen;
    }
}
