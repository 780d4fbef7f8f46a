// Stands in for the host framework's ILiteralValue.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILiteralValue
	{
	}
}
