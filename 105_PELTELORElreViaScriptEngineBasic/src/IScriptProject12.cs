/*
 * Adds integrity and encryption controls to the project: enabling the integrity check, querying
 * through a method whether it is enabled, and disabling encryption.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.13.0")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject12 : IScriptProject11, IMEquatable<IScriptProject>
    {
        void enable_integrity_check();
        void disable_encryption();
        bool is_integrity_check_enabled();
    }
}
