// Stands in for the host framework's ICodegenerator8.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator8 : ICodegenerator7
	{
	}
}
