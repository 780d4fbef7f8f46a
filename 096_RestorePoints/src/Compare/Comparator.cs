/*
 * Compares a restore point archive with the open primary project. When no project diff service is
 * present, CompareRestorePoint shows an error and stops. Otherwise it extracts the archive into a
 * folder under the system temp path, keyed by project id and archive name. It then opens the
 * extracted project and asks the diff service for a diff tree of the primary project against it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using RestorePoints.Helper;
using System.Collections.Generic;
using System.IO;

namespace RestorePoints.Compare
{
    /// <summary>
    /// Compares a restore point with the primary project: the restore point is extracted into a
    /// temporary folder of the project and opened beside it for the host's project compare.
    /// </summary>
    public static class Comparator
    {
        public static string GetCompareTempPath()
        {
            return Path.Combine(Path.GetTempPath(), "RestorePointsCompare");
        }

        /// <summary>
        /// One folder per project id under the shared temp root; id "abc" gives
        /// &lt;temp&gt;/RestorePointsCompare/abc, and an empty id leaves just the root, since
        /// Path.Combine ignores an empty part.
        /// </summary>
        public static string GetCompareFolderPath(string projectId)
        {
            return Path.Combine(GetCompareTempPath(), projectId);
        }

        public static void CompareRestorePoint(string path, string name)
        {
            IProjectDiffService diffService = ComponentManager.Singleton.TryGetSystemInstance<IProjectDiffService>();
            if (diffService == null)
            {
                AP.Deps.MessageServiceWithKeys.Error(RestorePoints.Resources.Strings.CompareNotAvailable, "CompareNotAvailable");
                return;
            }

            // The archive's file name without its extension keeps the restore points of one
            // project apart from each other.
            string folder = Path.Combine(GetCompareFolderPath(RestorePointHelper.GetProjectId()), Path.GetFileNameWithoutExtension(path));
            // CreateDirectory does nothing when the folder exists, so comparing the same restore
            // point twice reuses its folder.
            Directory.CreateDirectory(folder);
            string projectPath;
            using (AuthFileStream stream = AuthFile.OpenRead(path))
            {
                string primaryFileName, comment;
                IEnumerable<IProjectArchiveItem> items;
                IEnumerable<string> itemNames;
                IProjectArchiveService projectArchiveService = AP.Deps.CreateProjectArchiveService();
                projectArchiveService.LoadArchiveFile(stream, out primaryFileName, out items, out itemNames, out comment);
                // Falls back to the given name when the archive records no primary file name.
                projectPath = Path.Combine(folder, primaryFileName ?? name);
                // Rewound after loading so that extraction reads the archive from its start.
                stream.Seek(0, SeekOrigin.Begin);
                projectArchiveService.ExtractArchiveFile(stream, projectPath, items, new Dictionary<string, string>(), null);
            }

            // RestoreProject opens with ProjectAttributes.Primary; here no attributes are passed,
            // and the extracted project is opened beside the primary one for the diff.
            IProject restorePoint = AP.Deps.Engine.Projects.OpenProject(projectPath);
            diffService.CreateDiffTree(AP.PrimaryProject.Handle, restorePoint.Handle, diffService.CreateDiffOptions());
        }
    }
}
