// Stands in for the host framework's ICaseStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICaseStatement : IStatement
	{
	}
}
