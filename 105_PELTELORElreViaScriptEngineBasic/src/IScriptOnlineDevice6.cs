/*
 * Adds change_user_password, which takes the user name and the old and new password as plain
 * strings.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    public interface IScriptOnlineDevice6 : IScriptOnlineDevice5
    {
        void change_user_password(string user, string oldPassword, string newPassword);
    }
}
