// Stands in for the host framework's ILMGlobVarlist.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMGlobVarlist
	{
		IVariableDeclarationList Interface { get; set; }
	}
}
