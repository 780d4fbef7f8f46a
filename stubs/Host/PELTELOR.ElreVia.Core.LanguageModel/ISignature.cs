// Stands in for the host framework's ISignature.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature
	{
	}
}
