/*
 * Null-object implementation of the task marker: a shared SINGLETON whose is_task always reports
 * false.
 */
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    internal class NoTaskObject : IScriptTaskObjectMarker
    {
        internal static readonly NoTaskObject SINGLETON = new NoTaskObject();

        public bool is_task
        {
            get { return false; }
        }
    }
}
