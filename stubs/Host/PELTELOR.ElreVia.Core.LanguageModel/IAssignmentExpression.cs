// Stands in for the host framework's IAssignmentExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAssignmentExpression : IExpression
	{
		IExpression LValue { get; }
		IExpression RValue { get; }

		Operator KindOf { get; }
	}
}
