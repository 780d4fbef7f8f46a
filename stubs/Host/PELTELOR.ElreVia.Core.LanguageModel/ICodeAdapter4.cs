// Stands in for the host framework's ICodeAdapter4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter4 : ICodeAdapter2
	{
		bool AddError(string stError);
		bool IsLInteger(TypeClass tc);
		bool IsLikeScalar(ICompiledType type);
	}
}
