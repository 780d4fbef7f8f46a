/*
 * Adds to script objects a read-only is_task_configuration flag, as the Extends attribute on
 * IScriptObject declares.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [Extends("All objects in a project", "3.5.10.0", new Type[] { typeof(IScriptObject) })]
    [ReleasedInterface()]
    public interface IScriptTaskConfigObjectMarker
    {
        bool is_task_configuration { get; }
    }
}
