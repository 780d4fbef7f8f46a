// Stands in for the host framework's IExprement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprement
	{
		ICodeGeneratorAttributes CGAttributes { get; set; }
		IBreakpoint SetBreakpoint(int nOffset, byte bySize);

		ISourcePosition Position { get; }

		void AcceptVisitor(IExprVisitor visitor);
	}
}
