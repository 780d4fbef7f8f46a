/*
 * Adds project-info access, a check over all pool objects, generation of runtime system files,
 * clean_all, and saving as a compiled library.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.2.0")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject5 : IScriptProject4, IMEquatable<IScriptProject>
    {
        [DispId((int) ProjectDispatchId.project_has_project_info)]
        bool has_project_info { get; }
        /// <summary>
        /// The return type is a plain script object, but TypeHint declares it as
        /// IScriptProjectInfoObject; has_project_info can be checked first.
        /// </summary>
        [return:TypeHint(typeof(IScriptProjectInfoObject))]
        [DispId((int)ProjectDispatchId.project_get_project_info)]
        IExtendedObject<IScriptObject> get_project_info();
        [DispId((int) ProjectDispatchId.project_check_all_pou)]
        void check_all_pool_objects();
        /// <summary>
        /// generate_m4 defaults to true and generate_c to false, so a call with only a directory
        /// selects just the first kind of output.
        /// </summary>
        [DispId((int) ProjectDispatchId.project_generate_runtime_system_files)]
        void generate_runtime_system_files(string destination_directory, bool generate_m4 = true, bool generate_c = false);
        [DispId((int)ProjectDispatchId.project_clean_all)]
        void clean_all();
        /// <summary>
        /// destination_name is Optional, so omitting it passes null.
        /// </summary>
        [DispId((int)ProjectDispatchId.project_save_as_compiled_library)]
        void save_as_compiled_library([Optional] string destination_name);
    }
}
