// Stands in for the host framework's IPoolScopeExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPoolScopeExpression : IExpression
	{
		IExpression Base { get; }
	}
}
