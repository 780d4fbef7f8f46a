// Stands in for the host framework's ICodeAdapter4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter4 : ICodeAdapter3
	{
		bool IsLikeScalar(ICompiledType type);
	}
}
