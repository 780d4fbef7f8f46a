// Stands in for the host framework's ITextVarDeclObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VarDeclObject
{
	public interface ITextVarDeclObject : IVarDeclObject
	{
		PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument { get; }
	}
}
