// Stands in for the host framework's IThisExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IThisExpression : IExpression
	{
	}
}
