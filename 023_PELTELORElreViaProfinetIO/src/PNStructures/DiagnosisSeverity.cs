namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// The severity of a diagnosis, from the channel properties of a channel diagnosis.
    /// </summary>
    internal enum DiagnosisSeverity
    {
        Normal,
        Advice,
        MaintenanceRequired,
        MaintenanceDemanded,
        Fault
    }
}
