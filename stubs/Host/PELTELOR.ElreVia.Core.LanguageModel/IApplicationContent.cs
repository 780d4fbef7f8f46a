// Stands in for the host framework's IApplicationContent.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IApplicationContent
	{
	}
}
