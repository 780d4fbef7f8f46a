// Stands in for the host framework's IStringType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStringType : IType
	{
		IExpression LengthExpression { get; }
	}
}
