// Stands in for the host framework's ILMCachingService (stores and loads the compiler's language model).
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCachingService
	{
		bool LoadCachedLanguageModel(Stream stream);

		void StoreCachedLanguageModel(Stream stream);
	}
}
