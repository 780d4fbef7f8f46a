/*
 * Restores the primary project from the restore point selected in the active toolbox view. Restore
 * first asks whether to save the current state. Cancel stops at once; Yes creates a restore point
 * and stops if none was created; No goes straight on. The project is then closed, the archive is
 * extracted over its path, and the project is reopened as primary before the view refreshes. The
 * two flags tell the caller which way the prompt went.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using RestorePoints.RestorePoint;
using System.Collections.Generic;
using System.IO;

namespace RestorePoints.Command
{
    /// <summary>
    /// Replaces the primary project by the restore point selected in the view. The user may keep
    /// the current state as a restore point of its own first (continue and save) or cancel.
    /// </summary>
    public class RestoreProject
    {
        public bool IsContinueAndSave { get; private set; }

        public bool IsCancelRestore { get; private set; }

        public void Restore()
        {
            // The selection is taken before the prompt and before CreateItem(true) can add an item
            // to the view.
            RestorePointItemView item = RestorePointsView.ActiveToolbox.SelectedItem();
            // Cancel is the default result handed to the prompt.
            PromptResult result = AP.Deps.Engine.MessageService.Prompt(RestorePoints.Resources.Strings.RestoreSaveCurrentStateMessage, PromptChoice.YesNoCancel, PromptResult.Cancel);
            if (result == PromptResult.Cancel)
            {
                IsCancelRestore = true;
                return;
            }
            if (result == PromptResult.Yes)
            {
                IsContinueAndSave = true;
                RestorePointsView.ActiveToolbox.CreateItem(true);
                // When saving the current state fails, the restore is abandoned, so the project is
                // not replaced without the save the user asked for.
                if (!RestorePointsView.ActiveToolbox.IsRestoreCreated)
                {
                    IsCancelRestore = true;
                    return;
                }
            }

            // The path is read before Close because the project is reopened from it once
            // extraction is done.
            string projectPath = AP.PrimaryProject.Path;
            AP.PrimaryProject.Close();
            using (AuthFileStream stream = AuthFile.OpenRead(item.Path))
            {
                string primaryFileName, comment;
                IEnumerable<IProjectArchiveItem> items;
                IEnumerable<string> itemNames;
                IProjectArchiveService projectArchiveService = AP.Deps.CreateProjectArchiveService();
                // Loading serves only to learn the archive's items; the stream is rewound so that
                // extraction reads the archive again from its start.
                projectArchiveService.LoadArchiveFile(stream, out primaryFileName, out items, out itemNames, out comment);
                stream.Seek(0, SeekOrigin.Begin);
                // An empty map sends no additional files to destinations of their own; only the
                // listed items are extracted, under the project path.
                projectArchiveService.ExtractArchiveFile(stream, projectPath, items, new Dictionary<string, string>(), new OverwriteNotifyHandler());
            }
            AP.Deps.Engine.Projects.OpenProject(projectPath, ProjectAttributes.Primary);
            RestorePointsView.ActiveToolbox.UpdateView();
        }

        /// <summary>
        /// The restored files replace the project's own.
        /// </summary>
        private class OverwriteNotifyHandler : IExtractProjectArchiveNotifyHandler
        {
            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
            {
                return PromptOverwriteResult.Yes;
            }

            public PromptErrorResult PromptError(string stItemOrFile, string stReason)
            {
                // Any extraction error answers Cancel instead of skipping the item.
                return PromptErrorResult.Cancel;
            }
        }
    }
}
