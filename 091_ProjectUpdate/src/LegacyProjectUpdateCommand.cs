using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using CodeObject;

namespace ProjectUpdate;

/// <summary>
/// The project update's legacy step, run by <see cref="Handlers.ExecuteLegacyUpdate"/> once the
/// controller is replaced: it tells the plug-ins' behavioral hooks that the project was updated.
/// </summary>
[TypeGuid("{5e1d613e-c3d9-4a45-8c42-6f534983d90b}")]
public class LegacyProjectUpdateCommand : ICommand
{
    public Guid Category => CodeBase.Guids.CommandCategoryGuids.ProjectMenuCategoryGuid;

    public string Name => Resources.Strings.ProjectUpdate_Description;

    public string Description => Resources.Strings.ProjectUpdate_Description;

    public string ToolTipText => Resources.Strings.ProjectUpdate_ToolTip;

    public string[] BatchCommand => ["project", "legacyupdate"];

    public System.Drawing.Icon? SmallIcon => null;

    public System.Drawing.Icon? LargeIcon => null;

    public bool Enabled => Finder.GetActiveApplication(AP.PrimaryProject) is not null;

    public bool IsVisible(bool bContextMenu) => false;

    /// <summary>
    /// The arguments are the new controller's id and version, the new profile name and "noui" or
    /// empty; the updated device is the controller of the active application.
    /// </summary>
    public void ExecuteBatch(string[] args)
    {
        var plcDeviceStub = Finder.GetActiveApplication(AP.PrimaryProject).GetPlcDeviceFrom();
        ComponentManager.Singleton.GetSystemInstance<Evsatro.DiagramEditor.BehavioralHooks>().OnProjectUpdated(plcDeviceStub);
    }

    public void AddedToUI() { }

    public void RemovedFromUI() { }
}
