/*
 * Runs each wizard action once, in the order of the list given at construction; an empty list does
 * nothing, and an exception from one action stops the rest.
 */
using CommunityToolkit.Diagnostics;

using System.Collections.Generic;

namespace TargetWizard.Handlers
{
    internal class RunWizardActions : ITargetWizardHandler
    {
        private readonly IEnumerable<ITargetWizardAction> actions;

        public RunWizardActions(IReadOnlyList<ITargetWizardAction> actions)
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
