// Stands in for the host framework's ICPPCompatibleCodegenerator.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICPPCompatibleCodegenerator
	{
	}
}
