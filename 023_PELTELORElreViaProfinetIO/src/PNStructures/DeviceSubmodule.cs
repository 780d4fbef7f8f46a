namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// A submodule as a device reports it online: API, subslot and ident number.
    /// </summary>
    internal class DeviceSubmodule
    {
        internal uint api;
        internal ushort subslotNumber;
        internal uint identNr;
    }
}
