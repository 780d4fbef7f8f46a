/*
 * Adds a live user-management factory and a call that sets the initial user's credentials; by
 * default that user may change the password but is not required to.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    public interface IScriptOnlineDevice7 : IScriptOnlineDevice6
    {
        IScriptLiveDeviceUserManagement create_live_user_management();

        void set_credentials_for_initial_user(string username, string password, bool can_change_password = true, bool must_change_password = false);
    }
}
