// Stands in for the host framework's ILMCompiledApplicationContentDumper.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompiledApplicationContentDumper
	{
		string DumpDataManager();
	}
}
