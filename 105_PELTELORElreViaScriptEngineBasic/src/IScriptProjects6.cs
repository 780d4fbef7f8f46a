using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Adds a filter for the archive categories to extract.
    /// </summary>
    [IndexedProperties()]
    [ReleasedInterface()]
    [UnwrappedProperties]
    public interface IScriptProjects6 : IScriptProjects5, IScriptProjects4, IScriptProjects
    {
        #region open archive
        /// <summary>
        /// Opens a project archive.
        /// </summary>
        /// <param name="archivefile">The archivefile.</param>
        /// <param name="projectpath">The projectpath.</param>
        /// <param name="overwrite">True if destination file shall be overwritten.</param>
        /// <param name="encryption_password">The encryption password of the archive.</param>
        /// <param name="session_user">The username for the encryption session at the project. Optional.</param>
        /// <param name="session_password">The password for the encryption session at the project. Optional.</param>
        /// <param name="update_flags">Update flags for the version compatibility manager. Optional.</param>
        /// <param name="prompt_absolute_path">Callback which prompts whether to allow use of absolute paths</param>
        /// <param name="categories_to_extract">The categories to extract.</param>
        /// <returns>The project.</returns>
        [DispId((int)ProjectsDispatchId.open_archive_categories)]
        IExtendedObject<IScriptProject> open_archive(string archivefile, string projectpath, bool overwrite = false, string encryption_password = null, string session_user = null, string session_password = null, VersionUpdateFlags update_flags = (VersionUpdateFlags)1, PromptAbsolutePath prompt_absolute_path = null, IEnumerable<IScriptProjectArchiveCategory> categories_to_extract = null);
        #endregion
    }
}
