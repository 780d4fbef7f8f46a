namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The settings of a PROFINET master that the config controller adjusts.
    /// </summary>
    internal interface IMasterConfig
    {
        string StationName { get; set; }
    }
}
