/*
 * Adds project-level login with a username and password and a logout without arguments, each with
 * its own dispatch id; these are separate from the online application's login and logout.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.4.1.10")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject3 : IScriptProject2, IMEquatable<IScriptProject>
    {
        [DispId((int)ProjectDispatchId.login_for_project)]
        void login(string username, string password);
        [DispId((int) ProjectDispatchId.logout_from_project)]
        void logout();
    }
}
