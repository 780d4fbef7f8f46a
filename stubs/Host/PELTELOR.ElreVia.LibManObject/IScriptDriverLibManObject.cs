// Stands in for the host framework's IScriptDriverLibManObject.
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IScriptDriverLibManObject
	{
		ILibraryCategory Unwrap(ILibCategory category);

		ILibCategory Wrap(ILibraryCategory category);
	}
}
