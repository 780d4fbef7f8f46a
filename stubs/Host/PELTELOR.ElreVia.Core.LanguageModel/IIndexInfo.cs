// Stands in for the host framework's IIndexInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIndexInfo
	{
	}
}
