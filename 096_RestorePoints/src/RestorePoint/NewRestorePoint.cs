using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using RestorePoints.ArchiveComponents;
using RestorePoints.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace RestorePoints.RestorePoint
{
    public static class NewRestorePoint
    {
        /// <summary>List of all project archive categories</summary>
        private static readonly List<Guid> ArchiveItemGuidList = new List<Guid>()
            {
                ElreviaGuids.DeviceRepositoryArchiveGuid,
                ElreviaGuids.LibManRepositoryArchiveGuid,
                ElreviaGuids.CompileInfoArchiveGuid,
                ElreviaGuids.OnlineVarsArchiveGuid
            };

        /// <summary>
        /// Creates a new restore point item view
        /// </summary>
        /// <param name="time">The creating time of the restore point</param>
        /// <param name="name">The project name</param>
        /// <param name="user">name of the user (who creates this restore point)</param>
        /// <param name="fileSize">the file size of the archive item</param>
        /// <param name="comment">the comment (entered from the user while creating the restore point)</param>
        /// <param name="path">the full file path of the archive item</param>
        /// <param name="sourceId">the source ID (a unique identifier which represent the user)</param>
        /// <returns></returns>
        public static RestorePointItemView CreateRestorePointItemView(DateTime time, string name, string user, decimal fileSize, string comment, string path, string sourceId)
        {
            return new RestorePointItemView()
            {
                Time = time,
                Name = name,
                User = user,
                FileSize = fileSize,
                Comment = comment,
                Path = path,
                SourceId = sourceId
            };
        }

        /// <summary>
        /// Creates a project archive based on transfered paramters
        /// </summary>
        /// <param name="fullFilePath">the full file path where the archive will created</param>
        public static void CreateArchiveItem(string fullFilePath, string restorePointComment)
        {
            // Only the categories in ArchiveItemGuidList are collected; each may contribute zero
            // or more items.
            IEnumerable<IProjectArchiveItem> projectArchiveItems = CreateArchiveItems(ArchiveItemGuidList);

            var fileIdList = new List<string>()
            {
                                             RestorePointsGuids.UserNameFile.ToString(),
                                             RestorePointsGuids.ProjectIdFile.ToString(),
            };

            // Written before the archive is built, because the archive service reads these files
            // by path.
            var additionalFilePaths = CreateAditionalFile(fileIdList);

            // Disposing the stream closes the archive file before the temp files are deleted.
            using (AuthFileStream archiveFileStream = AuthFile.Create(fullFilePath))
            {
                IProjectArchiveService projectArchiveService = AP.Deps.CreateProjectArchiveService();
                projectArchiveService.CreateArchiveFile(AP.PrimaryProject.Handle, true, projectArchiveItems, additionalFilePaths, restorePointComment, archiveFileStream);
            }

            // Cleanup happens only after the archive is written; the first delete that fails stops
            // the remaining ones.
            try
            {
                additionalFilePaths.ForEach(path => File.Delete(path));
            }
            catch (InvalidOperationException e)
            {
                AP.Deps.MessageServiceWithKeys.Error(e.Message, "DeleteFileError", e);
                return;
            }
        }

        /// <summary>
        /// Creates a restore point item
        /// </summary>
        /// <param name="isResultYes">value, if value is true, the user confirmed the new restore point dialog</param>
        /// <returns></returns>
        public static RestorePointItemView CreateRestorePointItem(out bool isResultYes)
        {
            // Stays null when the dialog is not confirmed with Yes, so callers must check
            // isResultYes or null.
            RestorePointItemView checkInItem = null;
            using (NewRestorePointForm newRestorePointFrom = new NewRestorePointForm())
            {
                newRestorePointFrom.ShowDialog(AP.Deps.FrameForm);
                isResultYes = newRestorePointFrom.DialogResult == DialogResult.Yes;

                if (isResultYes)
                {
                    // Must run before the archive is created so the project ID file written into
                    // it is not empty.
                    PutProjectId();
                    newRestorePointFrom.CreateRestorePointArchiveItem();

                    checkInItem = newRestorePointFrom.RestorePointItem;
                }
            }

            return checkInItem;
        }

        /// <summary>
        /// Adds a dynamic generated GUID as a file id to this entry (repository), if not already exist
        /// </summary>
        private static void PutProjectId()
        {
            string projectId = RestorePointHelper.GetProjectId();

            // An existing ID is kept, so every restore point of one project shares the same ID.
            if (!string.IsNullOrEmpty(projectId))
            {
                return;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(ms))
                {
                    writer.Write(Guid.NewGuid().ToString());
                    writer.Flush();
                    // Rewinds after writing so the entry is stored from the start of the stream.
                    ms.Seek(0, SeekOrigin.Begin);
                    string fileIdGuid = RestorePointsGuids.ProjectIdFile.ToString();
                    // Stored inside the project itself, so the ID persists with the project file.
                    AP.Deps.ObjectMgr.PutAuxiliaryFileEntry(AP.PrimaryProject.Handle, fileIdGuid, ms);
                }
            }
        }

        /// <summary>
        /// Creates the restore point project archive items
        /// </summary>
        /// <param name="guidList">The project archive category Guids</param>
        /// <returns>An enumerable with lists of IProjectArchiveItem</returns>
        private static IEnumerable<IProjectArchiveItem> CreateArchiveItems(List<Guid> guidList)
        {
            // Items from all categories are flattened into one list in category order.
            var itemsList = new List<IProjectArchiveItem>();
            foreach (Guid guid in guidList)
            {
                IProjectArchiveCategory category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(guid);
                var itemIds = category.GetArchiveItemIds(AP.PrimaryProject.Handle);
                foreach (var item in itemIds)
                {
                    IProjectArchiveItem archiveItem = new ProjectArchiveItem(category, item);
                    itemsList.Add(archiveItem);
                }
            }

            return itemsList;
        }

        /// <summary>
        /// Creates a temporary file (.txt) with specific content 
        /// </summary>
        /// <param name="fileIdList">List of file Ids which must be created (used for file names as well!)</param>
        /// <returns>A list containing the file paths where the files where created</returns>
        private static List<string> CreateAditionalFile(List<string> fileIdList)
        {
            var additionalFilePaths = new List<string>();
            string tempPath = System.IO.Path.GetTempPath();
            foreach (var fileId in fileIdList)
            {
                // Named after the file ID without an extension, so names are fixed and a second
                // concurrent run would reuse the same path.
                string fullFilePath = System.IO.Path.Combine(tempPath, fileId);

                if (System.IO.File.Exists(fullFilePath))
                {
                    // Removes a leftover from an earlier run so stale content is not kept.
                    System.IO.File.Delete(fullFilePath);
                }

                using (Stream archiveFileStream = AuthFile.OpenWrite(fullFilePath))
                {
                    // Any ID other than the user name file gets the project ID, which is empty
                    // text if none is set yet.
                    string check = fileId.Equals(RestorePointsGuids.UserNameFile.ToString(), StringComparison.InvariantCultureIgnoreCase) 
                        ? Environment.UserName
                        : RestorePointHelper.GetProjectId();
                    // Written as UTF-32, so readers must decode with the same encoding; e.g. a
                    // 5-character name takes 20 bytes.
                    byte[] check_B = Encoding.UTF32.GetBytes(check);
                    archiveFileStream.Write(check_B, 0, check_B.Length);
                    additionalFilePaths.Add(fullFilePath);
                }
            }

            return additionalFilePaths;
        }
    }
}
