/*
 * Adds a named device to an IScriptProject, either from a device id object or from type, id and
 * version values; module is Optional in both overloads.
 */
using System;
using System.Runtime.InteropServices;



using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface()]
    [Extends("Projects which can contain devices", "3.4.3.0", new Type[] { typeof(IScriptProject) })]
    public interface IScriptProjectDeviceExtension
    {
        void add(string name, IDeviceId device, [Optional] string module);
        void add(string name, Int32 type, string id, string version, [Optional] string module);
    }
}
