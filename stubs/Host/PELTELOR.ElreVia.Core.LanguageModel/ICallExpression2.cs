// Stands in for the host framework's ICallExpression2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICallExpression2 : ICallExpression
	{
		IBreakpoint SetCallBreakpoint(int nLine, int nColumn);
	}
}
