namespace Evsatro.DiagramEditor.Wizard.IoConfiguration
{
    /// <summary>
    /// Creates the I/O configuration of a family whose modules are Vickie devices.
    /// </summary>
    public interface IIoConfigurationVickieFactory
    {
        IIoConfigurationTarget CreateIoConfigurationTarget(int family, string[] configurationNames);
    }
}
