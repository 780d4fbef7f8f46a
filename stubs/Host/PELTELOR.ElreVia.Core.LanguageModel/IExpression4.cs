// Stands in for the host framework's IExpression4.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpression4 : IExpression2
	{
		IVariable GetVariable(IScope scope);

		ISignature GetSignature(IScope scope);
	}
}
