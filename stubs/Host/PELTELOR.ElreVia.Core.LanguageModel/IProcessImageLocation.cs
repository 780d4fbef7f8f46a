// Stands in for the host framework's IProcessImageLocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IProcessImageLocation
	{
	}
}
