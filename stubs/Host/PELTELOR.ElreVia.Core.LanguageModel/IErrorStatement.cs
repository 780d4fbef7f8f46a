// Stands in for the host framework's IErrorStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IErrorStatement : IStatement
	{
	}
}
