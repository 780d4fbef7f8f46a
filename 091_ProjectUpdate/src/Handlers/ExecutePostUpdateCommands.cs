using System;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core;

namespace ProjectUpdate.Handlers;

internal class ExecutePostUpdateCommands : ITargetUpdateHandler
{
    private readonly ICommandManager2 commandManager;
    private readonly IProject primaryProject;

    public ExecutePostUpdateCommands(ICommandManager2 commandManager, IProject primaryProject)
    {
        Guard.IsNotNull(commandManager);
        Guard.IsNotNull(primaryProject);

        this.commandManager = commandManager;
        this.primaryProject = primaryProject;
    }

    public void Execute()
    {
        // ***IMPORTANT NOTE***
        // Sequence of actions below is really IMPORTANT and must follow the specified order below.

        // Save current project into its native .project file.
        var projectSavePath = primaryProject.Path;
        commandManager.ExecuteCommand(Evsatro.Utilities.ElreviaGuids.OriginalFileSaveCommandGuid);
        commandManager.ExecuteCommand(CodeBase.Guids.CommandGuids.CloseCommandGuid);
        // Reopens the just-saved file so the project is loaded again with the replaced controller.
        commandManager.ExecuteCommand(CodeBase.Guids.CommandGuids.OpenCommandGuid, projectSavePath, Guid.Empty.ToString());
        // ***END OF IMPORTANT NOTE***
    }
}
