// Stands in for the host framework's IContinueStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IContinueStatement : IStatement
	{
	}
}
