// Stands in for the host framework's ICodeAdapter.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter
	{
	}
}
