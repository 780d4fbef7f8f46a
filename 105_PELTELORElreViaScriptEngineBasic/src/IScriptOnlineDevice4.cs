/*
 * Adds operations on the device's files and directories: transfer in both directions, renaming,
 * deleting, creating directories and listing a directory's contents.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.9.0")]
    public interface IScriptOnlineDevice4 : IScriptOnlineDevice3
    {
        /// <summary>
        /// Parameter order follows the transfer direction: download_file takes the local file
        /// first, while upload_file takes the remote file first. Both parameters are plain strings,
        /// so swapping them still compiles.
        /// </summary>
        void download_file(string local_file, string remote_file, bool force_overwrite);
        void upload_file(string remote_file, string local_file, bool force_overwrite);
        void rename_file(string old_name, string new_name);
        void delete_file(string remote_file);
        void create_directory(string remote_directory);
        IScriptDirectoryInfo[] get_file_list_of_directory(string remote_directory);
        void rename_directory(string old_name, string new_name);
        void delete_directory(string remote_directory, bool recursive = false);
    }
}
