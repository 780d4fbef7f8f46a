// Stands in for the host framework's ILineScanner.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILineScanner
	{
		ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bFillTokens, ref ILineScannerToken[] tokens);
	}
}
