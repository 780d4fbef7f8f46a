// Stands in for the host framework's ICallExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICallExpression : IExpression
	{
		IExpression Callee { get; }

		IExpression Condition { get; }
		IAssignmentExpression[] InputAssigns { get; }
		IAssignmentExpression[] OutputAssigns { get; }
	}
}
