// Stands in for the host framework's ICrossReferenceService.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public interface ICrossReferenceService
	{
		string GetQualifiedNameOfSignature(ISignature signature);
	}
}
