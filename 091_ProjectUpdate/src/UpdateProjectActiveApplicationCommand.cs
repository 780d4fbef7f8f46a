/*
 * Exposes the project update as a command in the project menu, with the batch words "project
 * update". Interactive use gets its arguments from ProjectUpdateForm through CreateBatchArguments,
 * and ExecuteBatch then resolves IRunTargetUpdate and runs it against the active application. The
 * command is enabled only when there is an active application that is neither logged in online nor
 * in simulation mode.
 */
using System;
using System.Windows.Forms;
using ProjectUpdate.Services;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using CodeObject;

namespace ProjectUpdate;

[TypeGuid("{53C84388-0B4D-4D13-B782-ADAE04118CF9}")]
public class UpdateProjectActiveApplicationCommand : IStandardCommand
{
    public Guid Category => CodeBase.Guids.CommandCategoryGuids.ProjectMenuCategoryGuid;

    public string Name => Resources.Strings.ProjectUpdate_Description;

    public string Description => Resources.Strings.ProjectUpdate_Description;

    public string ToolTipText => Resources.Strings.ProjectUpdate_ToolTip;

    public string[] BatchCommand => ["project", "update"];

    public System.Drawing.Icon? SmallIcon => null;

    public System.Drawing.Icon? LargeIcon => null;

    public bool Enabled => IsCommandEnabled();

    public bool IsVisible(bool bContextMenu) => !bContextMenu;

    public string[]? CreateBatchArguments()
    {
        using var dialog = new ProjectUpdateForm();
        var result = dialog.ShowDialog(AP.Deps.FrameForm);
        if (result == DialogResult.Yes)
            return dialog.ProjectUpdateArguments;

        // Null marks a cancelled dialog and is returned for any result other than Yes.
        return null;
    }

    public void ExecuteBatch(string[] args)
    {
        var updateService = AP.Deps.ServiceRepository.GetService<IRunTargetUpdate>();
        // The active application is passed as the reference stub that scopes the cache and the
        // handler runs.
        var activeApplication = CodeObject.Finder.GetActiveApplication();
        updateService.Execute(args, activeApplication);
    }

    public void AddedToUI() { }

    public void RemovedFromUI() { }

    private bool IsCommandEnabled()
    {
        var activeApplication = CodeObject.Finder.GetActiveApplication(AP.PrimaryProject);
        if (activeApplication is null)
            return false;


        var isLoggedIn = AP.Deps.OnlineMgr.GetApplication(activeApplication.ObjectGuid).IsLoggedIn;
        var inSimulation = CodeObject.Finder.GetPlcDeviceFrom(activeApplication)
            .To<PELTELOR.ElreVia.DeviceObject.IDeviceObject4>().SimulationMode;

        return !(isLoggedIn || inSimulation);
    }
}
