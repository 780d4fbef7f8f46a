// Stands in for the host framework's ISystemScopeExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISystemScopeExpression : IExpression
	{
		IExpression Base { get; }
	}
}
