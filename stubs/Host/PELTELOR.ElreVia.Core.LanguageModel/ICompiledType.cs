// Stands in for the host framework's ICompiledType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledType : IType
	{
		ICompiledType DeRefType { get; }
		int Size(IScope scope);
		bool IsInteger { get; }
	}
}
