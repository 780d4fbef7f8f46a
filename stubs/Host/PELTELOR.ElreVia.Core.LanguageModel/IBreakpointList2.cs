// Stands in for the host framework's IBreakpointList2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBreakpointList2 : IBreakpointList
	{
	}
}
