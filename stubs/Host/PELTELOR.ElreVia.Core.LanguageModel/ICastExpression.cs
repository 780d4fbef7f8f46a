// Stands in for the host framework's ICastExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICastExpression : IExpression
	{
		IExpression ExprWithType { get; }

		IType ExplicitelySpecifiedType { get; }

		IExpression Base { get; }
	}
}
