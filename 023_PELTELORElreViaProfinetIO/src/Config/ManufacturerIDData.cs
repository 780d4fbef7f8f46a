namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The vendor data the controller keeps for the PROFINET vendor ids.
    /// </summary>
    internal class ManufacturerIDData
    {
    }
}
