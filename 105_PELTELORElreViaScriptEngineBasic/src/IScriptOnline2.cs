/*
 * Adds create_online_device to the online scripting interface; because device is marked Optional,
 * a C# caller can omit it and null is passed.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.0.0")]
    public interface IScriptOnline2 : IScriptOnline
    {
        IScriptOnlineDevice create_online_device([Optional] IExtendedObject<IScriptObject> device);
    }
}
