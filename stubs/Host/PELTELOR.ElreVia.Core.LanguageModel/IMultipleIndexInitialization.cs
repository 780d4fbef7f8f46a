// Stands in for the host framework's IMultipleIndexInitialization.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMultipleIndexInitialization : IExpression
	{
		IExpression Number { get; }

		IExpression Value { get; }
	}
}
