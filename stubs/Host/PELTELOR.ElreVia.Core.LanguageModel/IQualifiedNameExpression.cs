// Stands in for the host framework's IQualifiedNameExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IQualifiedNameExpression : IExpression
	{
		string Name { get; }

		string Namespace { get; }
	}
}
