// Stands in for the host framework's INewExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface INewExpression : IExpression
	{
		IExpression Count { get; }
	}
}
