using TargetWizard.Programs;

namespace Evsatro.DiagramEditor.Wizard.Programs
{
    /// <summary>
    /// Adds a controller family's programs to the target wizard's programs.
    /// </summary>
    public interface INextoSystemProgramsInitializer : IProgramsInitializer
    {
    }
}
