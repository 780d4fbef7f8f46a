/*
 * Adds read-only access to the project settings object; its getter carries the project_settings
 * dispatch id, and the settings interfaces cover source download and compiler options.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.12.10")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject11 : IScriptProject10, IMEquatable<IScriptProject>
    {
        IScriptProjectSettings project_settings { [DispId((int)ProjectDispatchId.project_settings)] get; }
    }
}
