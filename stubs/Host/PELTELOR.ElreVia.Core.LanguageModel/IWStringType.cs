// Stands in for the host framework's IWStringType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IWStringType : IType
	{
		IExpression LengthExpression { get; }
	}
}
