// Stands in for the host framework's ICaseLabelStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICaseLabelStatement : IStatement
	{
		ICaseRangeExpression[] cases { get; }
	}
}
