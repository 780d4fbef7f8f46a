// Stands in for the host framework's IRepeatStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRepeatStatement : IStatement
	{
		IExpression Condition { get; }
		IStatement Controlled { get; }
	}
}
