// Stands in for the host framework's IConversionExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConversionExpression : IExpression
	{
	}
}
