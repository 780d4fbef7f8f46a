// Stands in for the host framework's ILMDownloadedApplicationService2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMDownloadedApplicationService2
	{
	}
}
