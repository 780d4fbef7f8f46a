/*
 * Runs the injected HX-specific wizard actions in list order. It does this only when the finder
 * reports that the current target is an HX device; otherwise Execute does nothing.
 */
using Hadron.VickieDevices;
using NextoVickie;
using Veltebex.Hadron.Wizard.Actions;
using NextoSet;
using NextoSystem.Wizard.Actions;
using System.Collections.Generic;
using System.Composition;
using CommunityToolkit.Diagnostics;

namespace Hadron.Wizard.Actions
{
    internal class TargetWizardActionForNextoHx : INextoSystemTargetWizardAction
    {
        private readonly INextoFinder<INextoHXTag> nextoHxFinder;
        private readonly IEnumerable<INextoHxTargetWizardAction> actions;

        /// <summary>
        /// The actions arrive as a read-only list and are kept as an enumerable. Their order of
        /// execution is the order in which they were injected.
        /// </summary>
        public TargetWizardActionForNextoHx(INextoFinder<INextoHXTag> nextoHxFinder, IReadOnlyList<INextoHxTargetWizardAction> actions)
        {
            Guard.IsNotNull(nextoHxFinder);
            Guard.IsNotNull(actions);

            this.nextoHxFinder = nextoHxFinder;
            this.actions = actions;
        }

        public void Execute()
        {
            // IsTarget is read fresh on each Execute call.
            if (nextoHxFinder.IsTarget)
            {
                foreach (var action in actions)
                {
                    action.Execute();
                }
            }
        }
    }
}
