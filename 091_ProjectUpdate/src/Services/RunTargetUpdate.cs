using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate.Services;

internal class RunTargetUpdate : IRunTargetUpdate
{
    private readonly IParseTargetUpdateArguments parseTargetUpdateArguments;
    private readonly ITargetUpdateInformationProvider targetUpdateInfo;
    private readonly ITargetUpdateCache targetUpdateCache;
    private readonly IRunTargetUpdateHandlers runTargetUpdateHandlers;

    public RunTargetUpdate(
        IParseTargetUpdateArguments parseTargetUpdateArguments,
        ITargetUpdateInformationProvider targetUpdateInfo,
        ITargetUpdateCache targetUpdateCache,
        IRunTargetUpdateHandlers runTargetUpdateHandlers)
    {
        Guard.IsNotNull(parseTargetUpdateArguments);
        Guard.IsNotNull(targetUpdateInfo);
        Guard.IsNotNull(targetUpdateCache);
        Guard.IsNotNull(runTargetUpdateHandlers);

        this.parseTargetUpdateArguments = parseTargetUpdateArguments;
        this.targetUpdateInfo = targetUpdateInfo;
        this.targetUpdateCache = targetUpdateCache;
        this.runTargetUpdateHandlers = runTargetUpdateHandlers;
    }

    /// <summary>
    /// Executes the actions required for the target update process with the provided options.
    /// </summary>
    /// <param name="updateArguments">The options that should take effect when executing the update process.</param>
    /// <param name="referenceStub">A reference MetaObject used as a filter parameter by some services.</param>
    public void Execute(string[] updateArguments, IMetaObjectStub referenceStub)
    {
        try
        {
            // Parsing must precede the handlers, which read the provider's PLC description and
            // profile name.
            parseTargetUpdateArguments.Execute(updateArguments);
            targetUpdateCache.InitializeCache(referenceStub);
            runTargetUpdateHandlers.Execute(referenceStub);
        }
        catch (CancelTargetUpdateException)
        {
            // Target update process canceled by user.
        }
        finally
        {
            // Dispose variables at the end of the process.
            targetUpdateInfo.IsExecuting = false;
            // Resetting these lets the next run start clean; the getters throw again until the
            // next parse.
            targetUpdateInfo.IsNoUiExecuting = false;
            targetUpdateInfo.NewPlcDescription = null!;
            targetUpdateInfo.NewProfileName = null!;


            // Clears the cache so the next InitializeCache does not throw.
            targetUpdateCache.Dispose();
        }
    }
}
