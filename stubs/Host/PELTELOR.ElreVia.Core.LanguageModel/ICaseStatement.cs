// Stands in for the host framework's ICaseStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICaseStatement : IStatement
	{
		ICase[] Cases { get; }
		IStatement Else { get; }
		IExpression Switch { get; }
	}
}
