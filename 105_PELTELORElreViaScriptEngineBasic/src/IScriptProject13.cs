/*
 * Adds finish_load_project and find_ignore_transient_objects; the latter looks up objects by name
 * and returns a list of script objects, and its recursive parameter defaults to false.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject13 : IScriptProject12, IMEquatable<IScriptProject>
    {
        [DispId((int) ProjectDispatchId.finish_load_project)]
        void finish_load_project();
        IList<IExtendedObject<IScriptObject>> find_ignore_transient_objects(string name, bool recursive = false);
    }
}
