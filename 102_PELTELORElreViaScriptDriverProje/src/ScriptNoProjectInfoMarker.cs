/*
 * Null-object implementation of the project info marker: a shared INSTANCE whose is_project_info
 * always reports false.
 */
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    internal class ScriptNoProjectInfoMarker : IScriptProjectInfoMarker
    {
        internal static readonly ScriptNoProjectInfoMarker INSTANCE = new ScriptNoProjectInfoMarker();

        public bool is_project_info
        {
            get { return false; }
        }
    }
}
