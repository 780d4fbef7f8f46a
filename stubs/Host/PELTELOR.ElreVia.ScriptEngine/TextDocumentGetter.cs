// Stands in for the host framework's TextDocumentGetter.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public delegate ITextDocument TextDocumentGetter(IObject obj);
}
