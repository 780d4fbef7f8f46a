// Stands in for the host framework's IEmptyStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IEmptyStatement : IStatement
	{
	}
}
