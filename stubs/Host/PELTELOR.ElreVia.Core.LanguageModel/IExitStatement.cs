// Stands in for the host framework's IExitStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExitStatement : IStatement
	{
	}
}
