// Stands in for the host framework's ICodegenerator7.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator7 : ICodegenerator6
	{
	}
}
