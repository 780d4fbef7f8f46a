/*
 * Extends the online application handle with a reset, access to an online device, and the project
 * object for the application, each tagged with its own dispatch id.
 */
using System.Runtime.InteropServices;
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.0.0")]
    public interface IScriptOnlineApplication2 : IScriptOnlineApplication, IDisposable
    {
        /// <summary>
        /// reset_option defaults to the enum's zero value and force_kill to false, so reset() with
        /// no arguments is valid.
        /// </summary>
        [DispId((int)CmdInterfaceDispatchId.application_reset)]
        void reset(ResetOption reset_option = 0, bool force_kill = false);

        [DispId((int)OnlineApplicationDispatchId.get_online_device)]
        IScriptOnlineDevice get_online_device();

        [DispId((int)OnlineApplicationDispatchId.application)]
        IExtendedObject<IScriptObject> application
        {
            get;
        }
    }
}
