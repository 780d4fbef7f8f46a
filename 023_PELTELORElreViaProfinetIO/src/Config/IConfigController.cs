namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The system interface under which the host creates the PROFINET config controller.
    /// </summary>
    public interface IConfigController
    {
    }
}
