/*
 * Adds project conversion through two overloads that choose the converter either by a name string
 * or by a Guid.
 */
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.0.0")]
    [UnwrappedProperties]
    public interface IScriptProjects2 : IScriptProjects
    {
        [DispId((int)ProjectsDispatchId.convert)]
        IExtendedObject<IScriptProject> convert(string path, string output_path = null, string converter = null, bool primary = true);
        /// <summary>
        /// In the Guid overload the converter argument is required, while output_path stays
        /// Optional with a null default and primary defaults to true.
        /// </summary>
        [DispId((int)ProjectsDispatchId.convert_guid)]
        IExtendedObject<IScriptProject> convert(string path, [Optional, DefaultParameterValue(null)] string output_path, System.Guid converter, bool primary = true);
    }
}
