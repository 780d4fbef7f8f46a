using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace RestorePoints.Helper
{
    /// <summary>
    /// Where restore points lie and what their file names tell. A restore point is the archive
    /// file "name_yyyyMMddHHmmss_projectId.restorepoint" in the folder RestorePoints beside the
    /// project file; projects in one folder share it.
    /// </summary>
    public static class RestorePointHelper
    {
        public const string RestorePointExtension = ".restorepoint";
        private const string RestorePointsFolderName = "RestorePoints";
        private const string TimeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// The id stored in the primary project; empty when the project has none yet or no project
        /// is open.
        /// </summary>
        public static string GetProjectId()
        {
            IProject project = AP.PrimaryProject;
            string fileId = RestorePointsGuids.ProjectIdFile.ToString();
            if (project == null || !AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, fileId))
            {
                return string.Empty;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                AP.Deps.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, fileId, ms);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static string GetRestorePointsFolder(string projectPath)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(projectPath)), RestorePointsFolderName);
        }

        public static bool HasRestorePointFolder(string projectPath)
        {
            return Directory.Exists(GetRestorePointsFolder(projectPath));
        }

        /// <summary>
        /// The restore point folder of the primary project; false when no project is open or the
        /// folder does not exist.
        /// </summary>
        public static bool TryGetRestorePointFolder(out string restorePointFolder)
        {
            IProject project = AP.PrimaryProject;
            restorePointFolder = project != null ? GetRestorePointsFolder(project.Path) : null;
            return restorePointFolder != null && Directory.Exists(restorePointFolder);
        }

        public static bool HasRestorePointItem(string restorePointFolder)
        {
            return Directory.GetFiles(restorePointFolder, "*" + RestorePointExtension).Length > 0;
        }

        public static string GetRestorePointFileName(string name, DateTime time, string projectId)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}{3}", name, time.ToString(TimeFormat, CultureInfo.InvariantCulture), projectId, RestorePointExtension);
        }

        /// <summary>
        /// Reads name, time (as invariant text), folder and project id from a restore point's file
        /// name; false for any other file.
        /// </summary>
        public static bool TryGetRestorePointInfo(string filePath, out string name, out string dateTime, out string folder, out string id)
        {
            name = dateTime = id = null;
            folder = Path.GetDirectoryName(filePath);
            if (!string.Equals(Path.GetExtension(filePath), RestorePointExtension, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The name may hold underscores itself, so the time and the id are taken from the end.
            string[] parts = Path.GetFileNameWithoutExtension(filePath).Split('_');
            DateTime time;
            if (parts.Length < 3 || !DateTime.TryParseExact(parts[parts.Length - 2], TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return false;
            }

            name = string.Join("_", parts.Take(parts.Length - 2));
            dateTime = time.ToString("s", CultureInfo.InvariantCulture);
            id = parts[parts.Length - 1];
            return true;
        }

        /// <summary>
        /// The size of the file in kilobytes, to two decimals.
        /// </summary>
        public static decimal GetFileSize(string filePath)
        {
            return Math.Round(new FileInfo(filePath).Length / 1024m, 2);
        }

        /// <summary>
        /// The text of an additional file packed into the restore point (written as UTF-32); empty
        /// when the archive holds no such file.
        /// </summary>
        public static string LoadAditionalInfo(string filePath, string fileId)
        {
            string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                using (AuthFileStream stream = AuthFile.OpenRead(filePath))
                {
                    IProjectArchiveService projectArchiveService = AP.Deps.CreateProjectArchiveService();
                    projectArchiveService.ExtractArchiveFile(stream, null, new List<IProjectArchiveItem>(), new Dictionary<string, string> { { fileId, tempPath } }, null);
                }
                return File.Exists(tempPath) ? Encoding.UTF32.GetString(File.ReadAllBytes(tempPath)) : string.Empty;
            }
            finally
            {
                File.Delete(tempPath);
            }
        }
    }
}
