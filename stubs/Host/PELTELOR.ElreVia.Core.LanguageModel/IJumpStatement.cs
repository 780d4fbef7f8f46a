// Stands in for the host framework's IJumpStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IJumpStatement : IStatement
	{
		IExpression Condition { get; }
		string Label { get; }
	}
}
