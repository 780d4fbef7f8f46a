// Stands in for the host framework's IDataManager2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataManager2 : IDataManager
	{
		IArea[] Areas { get; }
	}
}
