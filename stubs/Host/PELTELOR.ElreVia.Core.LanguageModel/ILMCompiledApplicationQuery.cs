// Stands in for the host framework's ILMCompiledApplicationQuery.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompiledApplicationQuery
	{
	}
}
