using System.Collections.Generic;

using CommunityToolkit.Diagnostics;

namespace NextoSystem.Wizard.Actions
{
    /// <summary>
    /// The target wizard's action for the controller system: it runs the Nexto-system actions of
    /// the plug-ins in list order.
    /// </summary>
    internal class TargetWizardActionForNextoSystem : TargetWizard.ITargetWizardAction
    {
        private readonly IEnumerable<INextoSystemTargetWizardAction> actions;

        public TargetWizardActionForNextoSystem(IReadOnlyList<INextoSystemTargetWizardAction> actions)
        {
            Guard.IsNotNull(actions, nameof(actions));
            this.actions = actions;
        }

        public void Execute()
        {
            foreach (var action in actions)
            {
                action.Execute();
            }
        }
    }
}
