/*
 * Adds create_task to task configuration objects; it takes the task name and returns a script
 * object that TypeHint declares as IScriptTaskObject.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [Extends("All task configuration objects", "3.5.10.0", new Type[] { typeof(IScriptObject) })]
    [ReleasedInterface()]
    public interface IScriptTaskConfigObject : IScriptTaskConfigObjectMarker
    {
        [return: TypeHint(typeof(IScriptTaskObject))]
        IExtendedObject<IScriptObject> create_task(string name);
    }
}
