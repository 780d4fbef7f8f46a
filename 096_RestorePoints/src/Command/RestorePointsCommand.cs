/*
 * Adds a project-menu command that opens the restore points view. The same command can be run as
 * the batch command "project restorepoints". The host reads the properties for caption, icons and
 * enablement. ExecuteBatch checks that no arguments were passed and that a frame exists before it
 * opens the view by its factory guid.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;

namespace RestorePoints.Command
{
    /// <summary>
    /// Opens the restore points view from the project menu.
    /// </summary>
    [TypeGuid("{afd16c76-084b-4edc-8459-fa5d38587231}")]
    public class RestorePointsCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "project", "restorepoints" };

        public Guid Category => RestorePointsGuids.ProjectMenuCategoryGuid;

        public string Name => Properties.Resources.RestorePoints_Caption;

        public string Description => Properties.Resources.RestorePoints_Description;

        public string ToolTipText => Name;

        public Icon SmallIcon => Properties.Resources.RestorePointsIcon;

        /// <summary>
        /// Both icon sizes share the one embedded icon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// Restore points belong to a project, so the view opens only while one is open.
        /// </summary>
        public bool Enabled => AP.PrimaryProject != null;

        public string[] BatchCommand => BATCH_COMMAND;

        public string[] CreateBatchArguments()
        {
            // Nothing to record, since the batch command takes no arguments.
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            // Only zero arguments pass; any other count throws with the command, the count
            // received and the zero expected.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            // Without a frame the view cannot be opened, so the batch run fails as one that needs
            // interaction.
            if (AP.Deps.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            AP.Frame.OpenView(RestorePointsGuids.RestorePointsFactoryGuid, null);
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown in ordinary menus but hidden in context menus.
            return !bContextMenu;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
