// Stands in for the host framework's ICodegenerator11.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator11 : ICodegenerator10
	{
	}
}
