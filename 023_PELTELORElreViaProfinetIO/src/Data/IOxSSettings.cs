namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Whether the IO provider and consumer status (IOxS) of submodules is mapped.
    /// </summary>
    internal class IOxSSettings
    {
        internal bool mapIOPS;
        internal bool mapIOCS;
    }
}
