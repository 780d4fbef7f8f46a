/*
 * Turns the update command's argument array into the shared update state. It looks up the newest
 * runtime device description for the given id and version, then stores that description, the
 * profile name and the no-UI flag in the information provider and marks an update as running.
 */
using System;
using System.Linq;
using CdsObjectsHelper.Devices.Services;
using CommunityToolkit.Diagnostics;

namespace ProjectUpdate.Services;

internal class ParseTargetUpdateArguments : IParseTargetUpdateArguments
{
    private readonly IGetNewestDeviceDescription getNewestDeviceDescription;
    private readonly ITargetUpdateInformationProvider targetUpdateInfo;

    public ParseTargetUpdateArguments(IGetNewestDeviceDescription getNewestDeviceDescription, ITargetUpdateInformationProvider targetUpdateInfo)
    {
        Guard.IsNotNull(getNewestDeviceDescription);
        Guard.IsNotNull(targetUpdateInfo);

        this.getNewestDeviceDescription = getNewestDeviceDescription;
        this.targetUpdateInfo = targetUpdateInfo;
    }

    public void Execute(string[] updateArguments)
    {
        Guard.IsNotNull(updateArguments);
        // Positions 0 to 2 are id, version and profile name; "noui" may appear at any position and
        // is compared case-insensitively, so ["X","1.0","P","NOUI"] sets IsNoUiExecuting.
        Guard.IsGreaterThanOrEqualTo(updateArguments.Length, 3);

        var newPlcId = updateArguments[0];
        var newPlcVersion = updateArguments[1];
        var newProfileName = updateArguments[2];
        var isNoUiExecute = updateArguments.Contains("noui", StringComparer.OrdinalIgnoreCase);

        var device = getNewestDeviceDescription.Execute(CodeBase.Device.DeviceType.Runtime, newPlcId, newPlcVersion);

        targetUpdateInfo.IsExecuting = true;
        targetUpdateInfo.IsNoUiExecuting = isNoUiExecute;
        targetUpdateInfo.NewPlcDescription = device;
        targetUpdateInfo.NewProfileName = newProfileName;
    }
}
