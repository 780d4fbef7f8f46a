namespace NextoSystem.Wizard.Actions
{
    /// <summary>
    /// An action the target wizard runs for a Nexto-system target once the project is created.
    /// </summary>
    public interface INextoSystemTargetWizardAction
    {
        void Execute();
    }
}
