/*
 * Adds connection control to the online device handle: connect, disconnect and forced_disconnect,
 * read-only connection flags, the logged-on user's name, and a factory for a device
 * user-management object.
 */
using System.Runtime.InteropServices;



using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.2.0")]
    public interface IScriptOnlineDevice2 : IScriptOnlineDevice
    {
        void connect();
        void disconnect();
        bool connected { [DispId((int)OnlineDeviceDispatchId.connected)] get; }
        bool shared_connected { [DispId((int)OnlineDeviceDispatchId.shared_connected)] get; }
        void forced_disconnect();
        string current_logged_on_username { [DispId((int)OnlineDeviceDispatchId.current_logged_on_username)] get; }
        /// <summary>
        /// load_from_project defaults to true, so create_user_management() works with no argument.
        /// </summary>
        IScriptDeviceUserManagement create_user_management(bool load_from_project = true);
    }
}
