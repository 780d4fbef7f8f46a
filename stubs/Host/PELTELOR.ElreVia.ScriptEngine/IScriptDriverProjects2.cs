// Stands in for the host framework's IScriptDriverProjects2, implemented by the projects script driver.
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptDriverProjects2 : IScriptDriverProjects
	{
		IExtendedObject<IScriptProject> PrimaryScriptProject { get; }

		IScriptProjectArchiveCategories ArchiveCategories { get; }
	}
}
