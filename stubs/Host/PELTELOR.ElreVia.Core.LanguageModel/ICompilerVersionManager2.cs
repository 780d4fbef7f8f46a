// Stands in for the host framework's ICompilerVersionManager2.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionManager2 : ICompilerVersionManager
	{
	}
}
