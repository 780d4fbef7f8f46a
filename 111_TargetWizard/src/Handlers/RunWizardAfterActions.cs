/*
 * Runs the after-actions in list order, one call each; a throwing action ends the loop, so later
 * ones do not run.
 */
using CommunityToolkit.Diagnostics;

using System.Collections.Generic;

namespace TargetWizard.Handlers
{
    internal class RunWizardAfterActions : ITargetWizardHandler
    {
        private readonly IEnumerable<ITargetWizardAfterAction> afterActions;

        public RunWizardAfterActions(IReadOnlyList<ITargetWizardAfterAction> afterActions)
        {
            Guard.IsNotNull(afterActions, nameof(afterActions));
            this.afterActions = afterActions;
        }

        public void Execute()
        {
            foreach (var action in afterActions)
            {
                action.Execute();
            }
        }
    }
}
