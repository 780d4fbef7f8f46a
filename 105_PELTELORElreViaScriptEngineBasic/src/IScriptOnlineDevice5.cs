/*
 * Adds license activation on the online device from a ticket, an optional url that defaults to
 * null, and any number of license names passed as a params array.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.10.0")]
    public interface IScriptOnlineDevice5 : IScriptOnlineDevice4
    {
        void activate_license(string ticket, string url = null, params string[] license_names);
    }
}
