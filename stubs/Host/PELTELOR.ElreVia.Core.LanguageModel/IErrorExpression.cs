// Stands in for the host framework's IErrorExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IErrorExpression : IExpression
	{
	}
}
