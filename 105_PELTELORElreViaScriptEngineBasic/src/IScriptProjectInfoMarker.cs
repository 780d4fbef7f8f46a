/*
 * Adds to script objects a read-only is_project_info flag, as the Extends attribute on
 * IScriptObject declares.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface()]
    [Extends("Each object in a project", "3.5.2.0", new Type[] { typeof(IScriptObject) })]
    public interface IScriptProjectInfoMarker
    {
        Boolean is_project_info { get; }
    }
}
