// Stands in for the host framework's ICodeGeneratorAttributes.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeGeneratorAttributes
	{
	}
}
