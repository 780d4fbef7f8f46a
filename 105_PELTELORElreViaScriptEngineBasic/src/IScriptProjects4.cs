/*
 * Adds open and open_archive overloads with version update flags, plus allow_readonly for open,
 * appended after the parameters of the IScriptProjects3 overloads.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.8.0")]
    [UnwrappedProperties]
    public interface IScriptProjects4 : IScriptProjects3, IScriptProjects
    {
        #region open projects
        /// <summary>
        /// update_flags defaults to the VersionUpdateFlags value cast from 1, and allow_readonly
        /// defaults to false.
        /// </summary>
        [DispId((int)ProjectsDispatchId.open_updateflags)]
        IExtendedObject<IScriptProject> open(string path, string encryption_password = null, string session_user = null, string session_password = null, bool primary = true, VersionUpdateFlags update_flags = (VersionUpdateFlags)1, bool allow_readonly = false);

        #endregion
        #region open archive
        /// <summary>
        /// open_archive takes no allow_readonly, but its update_flags default is the same as for
        /// open.
        /// </summary>
        [DispId((int)ProjectsDispatchId.open_archive_updateflags)]
        IExtendedObject<IScriptProject> open_archive(string archivefile, string projectpath, bool overwrite = false, string encryption_password = null, string session_user = null, string session_password = null, VersionUpdateFlags update_flags = (VersionUpdateFlags)1);
        #endregion
    }
}
