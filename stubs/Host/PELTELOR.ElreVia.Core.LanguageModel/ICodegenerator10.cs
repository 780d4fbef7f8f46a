// Stands in for the host framework's ICodegenerator10.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator10 : ICodegenerator9
	{
	}
}
