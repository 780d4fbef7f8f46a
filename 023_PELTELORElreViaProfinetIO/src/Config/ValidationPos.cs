namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The setting of a device that a validation result points at.
    /// </summary>
    internal enum ValidationPos
    {
        None,
        StationName,
        IP,
        ReductionRatio,
        PeerStation,
        CableDelay
    }
}
