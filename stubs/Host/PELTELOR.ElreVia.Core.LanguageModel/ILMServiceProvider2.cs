// Stands in for the host framework's ILMServiceProvider2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMServiceProvider2 : ILMServiceProvider
	{
		ILMCachingService CachingService { get; }
	}
}
