// Stands in for the host framework's IBreakpointList.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBreakpointList
	{
		IBreakpoint GetByCodePosition(int nCodePosition);
	}
}
