// Stands in for the host framework's IArrayInitialization.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArrayInitialization : IExpression
	{
		IExpression[] InitValues { get; }
	}
}
