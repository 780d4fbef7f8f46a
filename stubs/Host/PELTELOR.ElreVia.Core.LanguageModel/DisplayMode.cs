// Stands in for the host framework's DisplayMode.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DisplayMode
	{
		Decimal
	}
}
