// Stands in for the host framework's ICompilerVersionManager.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionManager
	{
	}
}
