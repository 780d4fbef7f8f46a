namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    /// <summary>
    /// The system interface under which the controller that checks the Profibus slave devices at
    /// each compile is created with the other system instances.
    /// </summary>
    public interface IDPDeviceConfigController
    {
    }
}
