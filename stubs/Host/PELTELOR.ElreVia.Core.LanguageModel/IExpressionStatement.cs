// Stands in for the host framework's IExpressionStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpressionStatement : IStatement
	{
		IExpression Expr { get; }
	}
}
