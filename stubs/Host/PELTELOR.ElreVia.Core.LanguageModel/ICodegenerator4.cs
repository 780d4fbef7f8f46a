// Stands in for the host framework's ICodegenerator4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator4 : ICodegenerator3
	{
	}
}
