// Stands in for the host framework's ICodegenerator6.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator6 : ICodegenerator5
	{
	}
}
