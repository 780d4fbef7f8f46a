// Stands in for the host framework's IPointerType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPointerType : IType
	{
		IType Base { get; }
	}
}
