// Stands in for the host framework's ICodeAdapter2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter2 : ICodeAdapter
	{
	}
}
