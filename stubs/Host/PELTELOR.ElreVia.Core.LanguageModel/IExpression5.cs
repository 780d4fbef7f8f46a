// Stands in for the host framework's IExpression5.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpression5 : IExpression4
	{
		ISignature GetSignatureEx(IScope scope);
	}
}
