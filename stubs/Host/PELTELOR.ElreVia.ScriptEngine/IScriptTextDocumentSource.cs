// Stands in for the host framework's IScriptTextDocumentSource.
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptTextDocumentSource
	{
		ITextDocument FetchReadable();

		ITextDocument FetchWriteable();

		void ReleaseWriteable(bool bCommit);
	}
}
