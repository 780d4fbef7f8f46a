// Stands in for the host framework's IExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpression : IExprement
	{
		void AcceptVisitor(IExprVisitor visitor);
		IDataLocation DataLocation(IScope scope);
		bool IsLiteral { get; }
		ILiteralValue Literal(IScope scope);
		int ScratchOffset { get; }
		ICompiledType Type { get; }
	}
}
