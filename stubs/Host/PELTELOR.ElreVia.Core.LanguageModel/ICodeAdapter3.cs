// Stands in for the host framework's ICodeAdapter3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter3 : ICodeAdapter2
	{
		IArea[] GetAreasRecursive();
	}
}
