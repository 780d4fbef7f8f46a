// Stands in for the host framework's IRelocationList.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRelocationList
	{
		int Count { get; }
	}
}
