// Stands in for the host framework's IDataManager3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataManager3 : IDataManager2
	{
		bool IsEmptyArea(int nIndex);
	}
}
