// Stands in for the host framework's IExprVisitor2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprVisitor2 : IExprVisitor
	{
		void visit(IAddressExpression node);

		void visit(IAssignmentExpression node);

		void visit(IBaseExpression node);

		void visit(IBreakPointStatement node);

		void visit(ICallExpression node);

		void visit(ICaseLabelStatement node);

		void visit(ICaseRangeExpression node);

		void visit(ICaseStatement node);

		void visit(ICompoAccessExpression node);

		void visit(IContinueStatement node);

		void visit(IConversionExpression node);

		void visit(IDeRefAccessExpression node);

		void visit(IDefineReference node);

		void visit(IDefineStatement node);

		void visit(IDefinedExpression node);

		void visit(IEmptyStatement node);

		void visit(IExitStatement node);

		void visit(IExpressionStatement node);

		void visit(IForStatement node);

		void visit(IGlobalScopeExpression node);

		void visit(IHasAttributeExpression node);

		void visit(IHasConstantValueExpression node);

		void visit(IHasTypeExpression node);

		void visit(IHasValueExpression node);

		void visit(IIfStatement node);

		void visit(IIndexAccessExpression node);

		void visit(IJumpStatement node);

		void visit(ILabelStatement node);

		void visit(ILiteralExpression node);

		void visit(IOperatorExpression node);

		void visit(IPouReference node);

		void visit(IPragmaAssertion node);

		void visit(IPragmaIfStatement node);

		void visit(IPragmaOperatorExpression node);

		void visit(IPragmaStatement node);

		void visit(IRepeatStatement node);

		void visit(IReturnStatement node);

		void visit(ISequenceStatement node);

		void visit(IThisExpression node);

		void visit(ITypeReference node);

		void visit(IVariableExpression node);

		void visit(IVariableReference node);

		void visit(IWhileStatement node);
	}
}
