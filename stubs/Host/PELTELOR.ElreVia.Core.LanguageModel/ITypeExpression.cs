// Stands in for the host framework's ITypeExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeExpression : IExpression
	{
	}
}
