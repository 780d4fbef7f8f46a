using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// The language-model builder of network bodies: the host's builder, with assignments that carry the flags of a network
	/// item and the declarations of implicit variables.
	/// </summary>
	internal interface INWLLanguageModelBuilder : ILanguageModelBuilder5
	{
		/// <summary>
		/// The network item whose statements are built; their positions name it.
		/// </summary>
		INWLItem CurrentItem { get; set; }

		IStatement CreateAssignmentStatement(IExpression exprLValue, IExpression exprRValue, IFlags2 flags, bool bOutput);

		IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IList<ImplicitVariable> variables, string stActionName);

		IVariableDeclarationListStatement CreateStaticImplicitVariableDeclarations(IList<ImplicitVariable> variables);

		/// <summary>
		/// A call whose inputs are given by position (a box with extensible inputs).
		/// </summary>
		ICallExpression2 CreateNonFormalCallExpression(IExpression exprCondition, bool bNegatedCondition, string stCallee, IList<IExpression> inputs, List<IAssignmentExpression> outputs);
	}
}
