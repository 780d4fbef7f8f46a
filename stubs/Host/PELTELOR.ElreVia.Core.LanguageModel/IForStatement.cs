// Stands in for the host framework's IForStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IForStatement : IStatement
	{
	}
}
