// Stands in for the host framework's IDataManager.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataManager
	{
		int FirstArea { get; }
	}
}
