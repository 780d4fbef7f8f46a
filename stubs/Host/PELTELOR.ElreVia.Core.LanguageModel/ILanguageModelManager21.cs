// Stands in for the host framework's ILanguageModelManager21.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager21 : ILanguageModelManager20
	{
		IParser CreateParser(IScanner scanner);

		ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc);

		int PendingLibrariesInLoadQueue { get; }
	}
}
