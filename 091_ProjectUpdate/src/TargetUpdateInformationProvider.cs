using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace ProjectUpdate;

/// <summary>
/// Holds relevant information about Target update for it's later use by other entities.
/// </summary>
/// <remarks>
/// This service is a singleton and will mantain its information until it gets overwritten or it gets to a final state in the project
/// where this information stored is no longer needed.
/// </remarks>
[TypeGuid("{2A96298A-F697-4615-BE9B-4F4591F74DA9}")]
[SystemInterface("ProjectUpdate.ITargetUpdateInformationProvider")]
internal class TargetUpdateInformationProvider : ITargetUpdateInformationProvider
{
    private bool isExecuting = false;
    private bool isNoUiExecuting = false;
    private IDeviceDescription? newPlcDescription;
    private string? newProfileName;

    /// <summary>
    /// Plain mutable state shared by every consumer of the singleton; nothing here synchronises
    /// access.
    /// </summary>
    public bool IsExecuting { get => isExecuting; set => isExecuting = value; }

    public bool IsNoUiExecuting { get => isNoUiExecuting; set => isNoUiExecuting = value; }

    public IDeviceDescription NewPlcDescription
    {
        // The getter throws while unset, so read it only between argument parsing and the cleanup
        // at the end of a run.
        get => newPlcDescription ??
            throw new InvalidOperationException("PLC description must be initialized before access.");
        set => newPlcDescription = value;
    }

    public string NewProfileName
    {
        get => newProfileName ??
            throw new InvalidOperationException("Profile name must be initialized before access.");
        set => newProfileName = value;
    }
}
