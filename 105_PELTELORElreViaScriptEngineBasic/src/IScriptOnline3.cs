/*
 * Adds credential handling to the online interface: a default username and password, per-target
 * credentials, a call that clears all of them, and a property choosing fallback credential
 * sources.
 */
using System;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.3.0")]
    public interface IScriptOnline3 : IScriptOnline2
    {
        void set_default_credentials(String username, [Optional] String password);
        /// <summary>
        /// target is typed Object, so any value a script passes compiles; password may be omitted.
        /// </summary>
        void set_specific_credentials(Object target, String username, [Optional] String password);
        void clear_all_credentials();

        CredentialSourceKind auth_fallback_modes { get; set; }
    }
}
