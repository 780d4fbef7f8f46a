// Stands in for the host framework's ICaseRangeExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICaseRangeExpression : IExpression
	{
		IExpression High { get; }
		IExpression Low { get; }
	}
}
