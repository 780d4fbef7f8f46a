// Stands in for the host framework's IOperatorExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IOperatorExpression : IExpression
	{
		Operator Code { get; }
		IExpression[] Operands { get; }
	}
}
