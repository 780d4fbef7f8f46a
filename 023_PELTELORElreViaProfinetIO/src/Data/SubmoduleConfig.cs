namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A submodule plugged into a subslot of a PROFINET device or module.
    /// </summary>
    internal class SubmoduleConfig : PNIODevice
    {
        internal Submodule submodule = new Submodule();
    }
}
