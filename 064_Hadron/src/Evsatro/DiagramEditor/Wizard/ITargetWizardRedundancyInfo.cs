namespace Evsatro.DiagramEditor.Wizard
{
    /// <summary>
    /// Whether the project the target wizard creates is redundant.
    /// </summary>
    public interface ITargetWizardRedundancyInfo
    {
        bool IsRedundant { get; }
    }
}
