// Stands in for the host framework's ILanguageModelBuilder3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelBuilder3 : ILanguageModelBuilder
	{
		ILMGlobVarlist CreateGlobVarlist(string stName, Guid guid);

		ILMPOU CreatePou(string stName, Guid guid);

		IVariableDeclarationList ParseInterfaceSnippet(string stSnippet, bool bAllowImplicit);

		IStatement ParseSTSnippet(string stSnippet, bool bAllowImplicit);
	}
}
