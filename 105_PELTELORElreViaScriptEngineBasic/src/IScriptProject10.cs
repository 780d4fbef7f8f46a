/*
 * Adds compare_to, which compares this project with another project handle and returns a
 * comparison result; flags defaults to ComparisonFlags.NONE.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.12.0")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject10 : IScriptProject9, IMEquatable<IScriptProject>
    {
        IScriptComparisonResult compare_to(IExtendedObject<IScriptProject> right_project, ComparisonFlags flags = ComparisonFlags.NONE);
    }
}
