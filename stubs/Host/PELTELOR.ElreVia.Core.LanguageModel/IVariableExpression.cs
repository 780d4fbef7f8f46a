// Stands in for the host framework's IVariableExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariableExpression : IExpression
	{
		IVariable GetVariable(IScope scope);
		string Name { get; }

		ISignature GetSignature(IScope scope);

		int SignatureId { get; }

		int VariableId { get; }
	}
}
