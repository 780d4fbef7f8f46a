// Stands in for the host framework's ILanguageModelBuilder5: the statements and expressions of ST that a code generator builds.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelBuilder5 : ILanguageModelBuilder4
	{
		IExprementPosition CreateExprementPosition(long lPosition);

		ISequenceStatement ParseSTSnippet(string stSnippet);

		ISequenceStatement CreateSequenceStatement();

		ILabelStatement CreateLabelStatement(string stLabel);

		IExpression CreateExpression(string stExpression);

		IExpression CreateExpression(string stExpression, string stText);

		IExpression CreateVariableExpression(string stName);

		IExpression CreateNegatedExpression(IExpression expression);

		IExpression CreateOperatorExpression(Operator op, IList<IExpression> operands);

		IExpression CreateConversionExpression(string stFromType, string stToType, IExpression expression);

		IExpression CreateCompoAccessExpression(string stInstance, string stComponent);

		IAssignmentExpression CreateAssignmentExpression(IExpression exprLValue, IExpression exprRValue, bool bOutput);

		ICallExpression2 CreateCallExpression(IExpression exprCondition, bool bNegatedCondition, string stCallee, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs);

		IExpressionStatement CreateExpressionStatement(IExpression expression);

		IStatement CreateAssignmentStatement(IExpression exprLValue, IExpression exprRValue, Operator kind, bool bOutput);

		IStatement CreateCallStatement(ICallExpression call);

		IStatement CreateIfStatement(IExpression exprCondition, IStatement statement);

		IIfStatement CreateIfStatement(IList<IExpression> conditions, IList<ISequenceStatement2> statements, ISequenceStatement2 elseStatement);

		IStatement CreateReturnStatement(IExpression exprCondition);

		IStatement CreateJumpStatement(IExpression exprCondition, string stLabel);

		IStatement CreateTypeAssertionStatement(string stInstance, string stType, bool bAddDotThis);

		IStatement CreateErrorStatement(string stError);

		IStatement CreateErrorStatement(string stError, string stDetail);

		IStatement CreateWarningStatement(string stWarning);

		IVariableDeclarationListStatement CreateImplicitVariableDeclarationListStatement(Operator section, IList<string> names, IList<string> types, IList<string> attributes);
	}
}
