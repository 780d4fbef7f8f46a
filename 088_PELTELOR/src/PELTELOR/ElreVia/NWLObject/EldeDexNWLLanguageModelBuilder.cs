using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Calls with inputs given by position (boxes with extensible inputs), where the builder is one of network bodies.
	/// </summary>
	internal static class EldeDexNWLLanguageModelBuilder
	{
		internal static bool IsNWLLanguageModelBuilder3(ILanguageModelBuilder builder)
		{
			return builder is INWLLanguageModelBuilder;
		}

		internal static ICallExpression2 CreateNonFormalCallExpression(ILanguageModelBuilder builder, IExpression exprCondition, bool bNegatedCondition, string stCallee, IList<IExpression> inputs, List<IAssignmentExpression> outputs)
		{
			return ((INWLLanguageModelBuilder)builder).CreateNonFormalCallExpression(exprCondition, bNegatedCondition, stCallee, inputs, outputs);
		}
	}
}
