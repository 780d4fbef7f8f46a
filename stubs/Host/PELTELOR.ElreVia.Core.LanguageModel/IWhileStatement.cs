// Stands in for the host framework's IWhileStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IWhileStatement : IStatement
	{
		IExpression Condition { get; }
		IStatement Controlled { get; }
	}
}
