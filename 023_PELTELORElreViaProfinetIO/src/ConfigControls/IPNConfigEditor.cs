using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The editor of a PROFINET master that shows the topology page: gives the master's
    /// configuration.
    /// </summary>
    internal interface IPNConfigEditor
    {
        PNIOConfig GetPNConfig();
    }
}
