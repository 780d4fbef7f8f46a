// Stands in for the host framework's ILMCreatorService.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCreatorService
	{
		IScanner CreateScanner(string stText, bool bAllowDirectAddresses, bool bAllowPragmas, bool bAllowComments, bool bAllowMultiline);

		IParser CreateParser(IScanner scanner);
	}
}
