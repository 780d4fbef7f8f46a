// Stands in for the host framework's ISignature2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature2 : ISignature
	{
		string BaseExpression { get; }

		IExpression[] InterfaceExpressions { get; }

		IExpression NameExpression { get; }
	}
}
