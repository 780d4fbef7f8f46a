/*
 * Null-object implementation of the task configuration marker: a shared SINGLETON whose
 * is_task_configuration always reports false.
 */
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    internal class NoTaskConfigObject : IScriptTaskConfigObjectMarker
    {
        internal static readonly NoTaskConfigObject SINGLETON = new NoTaskConfigObject();

        public bool is_task_configuration
        {
            get { return false; }
        }
    }
}
