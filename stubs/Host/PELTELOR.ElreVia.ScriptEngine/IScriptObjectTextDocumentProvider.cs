// Stands in for the host framework's IScriptObjectTextDocumentProvider.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptObjectTextDocumentProvider
	{
		bool Recognizes(Type objectType, Type[] embeddedObjectTypes);

		void GetTextDocuments(IMetaObjectStub mos, IScriptObject baseObject, out IScriptTextDocument declaration, out IScriptTextDocument implementation);
	}
}
