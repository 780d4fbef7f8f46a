// Stands in for the host framework's IVariableExpression2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariableExpression2 : IVariableExpression
	{
		int SignatureId { get; }
	}
}
