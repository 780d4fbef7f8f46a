/*
 * Passes the parsed update information to the legacy project update command as four strings:
 * device id, device version, profile name, and either "noui" or an empty string depending on
 * IsNoUiExecuting.
 */
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core;

namespace ProjectUpdate.Handlers;

internal class ExecuteLegacyUpdate : ITargetUpdateHandler
{
    private readonly ITargetUpdateInformationProvider targetUpdateInfo;
    private readonly ICommandManager2 commandManager;

    public ExecuteLegacyUpdate(ITargetUpdateInformationProvider targetUpdateInfo, ICommandManager2 commandManager)
    {
        Guard.IsNotNull(targetUpdateInfo);
        Guard.IsNotNull(commandManager);

        this.targetUpdateInfo = targetUpdateInfo;
        this.commandManager = commandManager;
    }

    public void Execute()
    {
        var id = targetUpdateInfo.NewPlcDescription.DeviceIdentification;
        // The fourth argument is always present; it is empty rather than left out when the UI is
        // allowed.
        var arguments = new[] { id.Id, id.Version, targetUpdateInfo.NewProfileName, targetUpdateInfo.IsNoUiExecuting ? "noui" : string.Empty };
        commandManager.ExecuteCommand(CodeBase.Guids.CommandGuids.LegacyProjectUpdateCommandGuid, arguments);
    }
}
