namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A module plugged into a slot of a PROFINET device.
    /// </summary>
    internal class ModuleConfig : PNIODevice
    {
        internal Module module = new Module();
    }
}
