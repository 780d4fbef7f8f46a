// Stands in for the host framework's IBreakpointList.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBreakpointList
	{
		IBreakpoint GetByCodePosition(int nCodePosition);

		int Count { get; }

		IBreakpoint this[int nIndex] { get; }
	}
}
