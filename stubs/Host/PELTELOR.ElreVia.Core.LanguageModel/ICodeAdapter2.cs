// Stands in for the host framework's ICodeAdapter2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter2 : ICodeAdapter
	{
		ICodeGeneratorAttributes GetCGAttributes(IExprement expr);
		void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes);
		IBreakpoint SetBreakpoint(IExprement expr, int nLine, int nColumn);
	}
}
