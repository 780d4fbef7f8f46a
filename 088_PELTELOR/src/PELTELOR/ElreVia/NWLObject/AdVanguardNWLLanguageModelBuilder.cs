using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// The static implicit variables (VAR_STAT) of a network, where the builder is one of network bodies.
	/// </summary>
	internal static class AdVanguardNWLLanguageModelBuilder
	{
		internal static bool IsNWLLanguageModelBuilder3(ILanguageModelBuilder builder)
		{
			return builder is INWLLanguageModelBuilder;
		}

		internal static IStatement CreateStaticImplicitVariableDeclarationSnippet(ILanguageModelBuilder builder, IList<ImplicitVariable> variables)
		{
			return ((INWLLanguageModelBuilder)builder).CreateStaticImplicitVariableDeclarations(variables);
		}
	}
}
