// Stands in for the host framework's IDeRefAccessExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDeRefAccessExpression : IExpression
	{
		IExpression Base { get; }
	}
}
