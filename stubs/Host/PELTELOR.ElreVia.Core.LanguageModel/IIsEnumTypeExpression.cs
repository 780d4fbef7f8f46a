// Stands in for the host framework's IIsEnumTypeExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIsEnumTypeExpression : IExpression
	{
		IType ReferencedType { get; }
	}
}
