// Stands in for the host framework's ICompileContext.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext
	{
		ISignature GetSignatureById(int nSignatureId);
	}
}
