namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    /// <summary>
    /// The system interface under which the host creates the Profibus configuration controller
    /// once, at start.
    /// </summary>
    public interface IProfibusConfigController
    {
    }
}
