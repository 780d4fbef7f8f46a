// Stands in for the host framework's IScriptDriverProjects, implemented by the projects script driver.
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptDriverProjects
	{
		IExtendedObject<IScriptProject> CreateScriptProject(int project);

		IExtendedObject<IScriptObject> CreateScriptObject(IExtendedObject<IScriptProject> project, Guid guid);
	}
}
