/*
 * Holds one diff-tree node's result: the object on each side, where present, and the difference
 * flags the comparison reported for it.
 */
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    internal sealed class ScriptComparedObject : IScriptComparedObject
    {
        public IExtendedObject<IScriptObject> left_object { get; internal set; }
        public IExtendedObject<IScriptObject> right_object { get; internal set; }
        public ObjectDifferences differences { get; internal set; }
    }
}
