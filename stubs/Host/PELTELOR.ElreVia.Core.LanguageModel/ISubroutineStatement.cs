// Stands in for the host framework's ISubroutineStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISubroutineStatement : IStatement
	{
	}
}
