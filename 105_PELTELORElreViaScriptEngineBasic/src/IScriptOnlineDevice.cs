/*
 * Defines the base script handle for a device in online mode: it exposes the device object and a
 * reset_origin call. It is IDisposable, so callers release it when finished, and later versions
 * build on it.
 */
using System.Runtime.InteropServices;
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [DispId((int)OnlineDeviceDispatchId.BaseId)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.0.0")]
    public interface IScriptOnlineDevice : IDisposable
    {
        [DispId((int)OnlineDeviceDispatchId.reset_origin)]
        void reset_origin();
        [DispId((int)OnlineDeviceDispatchId.device)]
        IExtendedObject<IScriptObject> device
        {
            get;
        }
    }
}
