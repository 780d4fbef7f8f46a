// Stands in for the host framework's ILineScannerToken.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILineScannerToken
	{
	}
}
