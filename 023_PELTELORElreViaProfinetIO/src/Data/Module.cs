namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The slot and ident number of a module.
    /// </summary>
    internal class Module
    {
        internal ushort slotNumber;
        internal uint identNr;
    }
}
