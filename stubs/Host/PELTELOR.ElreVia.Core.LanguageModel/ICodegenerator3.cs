// Stands in for the host framework's ICodegenerator3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator3 : ICodegenerator2
	{
		int RegisterSize { get; }
	}
}
