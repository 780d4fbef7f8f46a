// Stands in for the host framework's ILineScannerContext.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILineScannerContext
	{
		TokenType IncompleteTokenType { get; }
	}
}
