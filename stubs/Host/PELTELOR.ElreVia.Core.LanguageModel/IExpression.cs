// Stands in for the host framework's IExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpression : IExprement
	{
	}
}
