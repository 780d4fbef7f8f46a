// Stands in for the host framework's IForStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IForStatement : IStatement
	{
		IExpression By { get; }
		IExpression Condition { get; }
		IStatement Controlled { get; }
		IExpression Counter { get; }
		IExpression CounterStart { get; }
		IExpression UpperBound { get; }
	}
}
