// Stands in for the host framework's ICallExpression4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICallExpression4 : ICallExpression2
	{
		IBreakpoint SetBeforeCallBreakpoint(int nLine, int nColumn);
	}
}
