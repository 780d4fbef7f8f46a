// Stands in for the host framework's IAddressExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAddressExpression : IExpression
	{
		IDirectVariable DirectAddress { get; }
	}
}
