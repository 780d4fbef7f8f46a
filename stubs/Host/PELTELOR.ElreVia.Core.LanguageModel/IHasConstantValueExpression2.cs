// Stands in for the host framework's IHasConstantValueExpression2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasConstantValueExpression2 : IHasConstantValueExpression
	{
		Operator OpComparison { get; }
	}
}
