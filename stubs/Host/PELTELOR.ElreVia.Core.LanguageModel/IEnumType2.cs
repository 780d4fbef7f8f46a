// Stands in for the host framework's IEnumType2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IEnumType2 : ICompiledType
	{
		int SignatureId { get; }
	}
}
