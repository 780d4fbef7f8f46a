// Stands in for the host framework's IConversionExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConversionExpression : IExpression
	{
		IExpression Exp { get; }
		TypeClass From { get; }
		bool Implicit { get; }
		TypeClass To { get; }
	}
}
