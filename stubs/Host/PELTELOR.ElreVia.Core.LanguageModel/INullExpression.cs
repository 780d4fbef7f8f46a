// Stands in for the host framework's INullExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface INullExpression : IExpression
	{
	}
}
