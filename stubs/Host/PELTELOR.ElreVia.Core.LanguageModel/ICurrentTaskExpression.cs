// Stands in for the host framework's ICurrentTaskExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICurrentTaskExpression : IExpression
	{
		IExpression Base { get; }
	}
}
