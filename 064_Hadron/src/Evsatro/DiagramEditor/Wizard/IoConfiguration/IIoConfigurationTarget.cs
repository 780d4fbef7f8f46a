namespace Evsatro.DiagramEditor.Wizard.IoConfiguration
{
    /// <summary>
    /// The I/O configuration a target family offers in the target wizard.
    /// </summary>
    public interface IIoConfigurationTarget
    {
    }
}
