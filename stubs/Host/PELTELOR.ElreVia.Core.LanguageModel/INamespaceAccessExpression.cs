// Stands in for the host framework's INamespaceAccessExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface INamespaceAccessExpression : IExpression
	{
		IExpression Namespace { get; }
		IExpression Access { get; }
	}
}
