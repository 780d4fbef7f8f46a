// Stands in for the host framework's IPreCompileContext4.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext4 : IPreCompileContext
	{
		IPrecompileLibInfo[] ReferencedLibraries { get; }
		ILibraryPlaceholder[] ReferencedPlaceholders { get; }
	}
}
