// Stands in for the host framework's ILanguageModelManager4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager4 : ILanguageModelManager
	{
		ISignature2[] GetInterfaceSignatures(ISignature2 signature);
	}
}
