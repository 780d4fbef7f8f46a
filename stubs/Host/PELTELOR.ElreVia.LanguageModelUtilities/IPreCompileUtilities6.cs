// Stands in for the host framework's IPreCompileUtilities6.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public interface IPreCompileUtilities6
	{
		void EnforcePresenceOfAllPreCompileContexts(IProgressCallback callback);
	}
}
