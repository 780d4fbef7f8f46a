/*
 * Runs every registered ITargetUpdateAction in list order; the service initializer registers
 * RegisterUpdateOcurrence as one of them.
 */
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace ProjectUpdate.Handlers;

internal class ExecuteTargetUpdateActions : ITargetUpdateHandler
{
    private readonly IEnumerable<ITargetUpdateAction> actions;

    public ExecuteTargetUpdateActions(IReadOnlyList<ITargetUpdateAction> actions)
    {
        Guard.IsNotNull(actions);

        this.actions = actions;
    }

    /// <summary>Executes all the actions registered for the update process.</summary>
    public void Execute()
    {
        // An exception from one action stops the remaining actions and reaches the caller.
        foreach (var action in actions)
            action.Execute();
    }
}
