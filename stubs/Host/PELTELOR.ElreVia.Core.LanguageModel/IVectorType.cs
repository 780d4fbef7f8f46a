// Stands in for the host framework's IVectorType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVectorType : ICompiledType
	{
		ICompiledType Base { get; }
		int DimensionInt(IScope scope, out bool bKnown);
	}
}
