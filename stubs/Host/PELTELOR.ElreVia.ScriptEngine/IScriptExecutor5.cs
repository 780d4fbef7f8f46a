// Stands in for the host framework's IScriptExecutor5.
using System.Reflection;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptExecutor5 : IScriptExecutor4
	{
		bool ImportFilterActive { get; set; }

		void AddAssemblyReference(Assembly assembly);
	}
}
