// Stands in for the host framework's ICodegenerator2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator2 : ICodegenerator
	{
	}
}
