/*
 * Adds an open_archive overload that takes the same arguments as the IScriptProjects4 overload,
 * followed by a PromptAbsolutePath callback that defaults to null.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface]
    [VersionHint("3.5.16.0")]
    [UnwrappedProperties]
    public interface IScriptProjects5 : IScriptProjects4, IScriptProjects
    {
        #region open archive
        /// <summary>
        /// Every parameter after projectpath has a default, so only the archive file and project
        /// path must be given.
        /// </summary>
        [DispId((int)ProjectsDispatchId.open_archive_updateflags_filereader)]
        IExtendedObject<IScriptProject> open_archive(string archivefile, string projectpath, bool overwrite = false, string encryption_password = null, string session_user = null, string session_password = null, VersionUpdateFlags update_flags = (VersionUpdateFlags)1, PromptAbsolutePath prompt_absolute_path = null);
        #endregion
    }
}
