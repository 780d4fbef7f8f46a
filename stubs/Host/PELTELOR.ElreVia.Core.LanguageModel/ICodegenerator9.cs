// Stands in for the host framework's ICodegenerator9.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator9 : ICodegenerator8
	{
	}
}
