// Stands in for the host framework's IAccessMode.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAccessMode
	{
		bool GetAccessMode(AccessModeFlags flag);
	}
}
