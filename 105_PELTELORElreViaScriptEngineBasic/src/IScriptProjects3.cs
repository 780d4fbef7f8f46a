/*
 * Adds open and open_archive overloads that take an encryption password plus a separate session
 * user and session password, all defaulting to null.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.5.0")]
    [UnwrappedProperties]
    public interface IScriptProjects3 : IScriptProjects2, IScriptProjects
    {
        #region open projects
        /// <summary>
        /// encryption_password is in the same position as the base overload's password, and primary
        /// stays last with a default of true.
        /// </summary>
        [DispId((int)ProjectsDispatchId.open_encryption_session)]
        IExtendedObject<IScriptProject> open(string path, string encryption_password = null, string session_user = null, string session_password = null, bool primary = true);
        #endregion
        #region open archive
        /// <summary>
        /// overwrite is an ordinary default of false here rather than an Optional attribute.
        /// </summary>
        [DispId((int)ProjectsDispatchId.open_archive_encryption_session)]
        IExtendedObject<IScriptProject> open_archive(string archivefile, string projectpath, bool overwrite = false, string encryption_password = null, string session_user = null, string session_password = null);
        #endregion
    }
}
