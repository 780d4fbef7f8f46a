/*
 * Runs each registered confirmation in order and throws CancelTargetUpdateException at the first
 * one that returns false. RunTargetUpdate catches that exception as a user cancellation.
 */
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace ProjectUpdate.Handlers;

internal class ShowConfirmationMessages : ITargetUpdateHandler
{
    private readonly ITargetUpdateInformationProvider targetUpdateInfo;
    private readonly IEnumerable<ITargetUpdateConfirmation> confirmations;

    public ShowConfirmationMessages(
        ITargetUpdateInformationProvider targetUpdateInfo,
        IReadOnlyList<ITargetUpdateConfirmation> confirmations)
    {
        Guard.IsNotNull(targetUpdateInfo);
        Guard.IsNotNull(confirmations);

        this.targetUpdateInfo = targetUpdateInfo;
        this.confirmations = confirmations;
    }

    public void Execute()
    {
        // In no-UI mode no confirmation is shown, so the update goes ahead without asking.
        if (targetUpdateInfo.IsNoUiExecuting)
            return;

        foreach (var confirmation in confirmations)
        {
            var confirmed = confirmation.Execute();
            if (confirmed)
                continue;

            throw new CancelTargetUpdateException();
        }
    }
}
