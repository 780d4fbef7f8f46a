namespace Evsatro.DiagramEditor.Wizard.IoConfiguration
{
    /// <summary>
    /// Gives the I/O configuration of a target family.
    /// </summary>
    public interface IIoConfigurationTargetProvider
    {
        IIoConfigurationTarget GetIoConfigurationTarget();
    }
}
