// Stands in for the host framework's IJumpTable.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IJumpTable
	{
		IExpression this[int nIndex] { get; }
		int Count { get; }
		long End { get; }
		long Start { get; }
	}
}
