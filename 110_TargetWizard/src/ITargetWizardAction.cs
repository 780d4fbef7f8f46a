/*
 * Two parameterless command contracts, the second named for running after an action.
 */
namespace TargetWizard
{
    public interface ITargetWizardAction
    {
        void Execute();
    }

    public interface ITargetWizardAfterAction {
        void Execute();
    }
}
