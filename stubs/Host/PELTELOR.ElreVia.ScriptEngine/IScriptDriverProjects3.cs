// Stands in for the host framework's IScriptDriverProjects3.
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptDriverProjects3 : IScriptDriverProjects2
	{
		IScriptTextDocument CreateScriptTextDocument(IScriptTextDocumentSource source);

		IScriptTextDocument CreateScriptTextDocument(IScriptObject baseObject, TextDocumentGetter getter, bool bReadOnly = false);

		IScriptTextDocumentSource CreateTextDocumentSource(IScriptObject baseObject, TextDocumentGetter getter, bool bReadOnly = false);
	}
}
