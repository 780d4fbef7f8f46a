// Stands in for the host framework's ICodegenerator5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator5 : ICodegenerator4
	{
	}
}
