/*
 * Adds a settable project defines string and compiler version handling: reading the current
 * version and switching it to the newest one.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Settings;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("4.2.0.0")]
    public interface IScriptProjectSettings2 : IScriptProjectSettings
    {
        string project_defines { get; set; }
        void set_compilerversion_to_newest();
        string get_compilerversion();
    }
}
