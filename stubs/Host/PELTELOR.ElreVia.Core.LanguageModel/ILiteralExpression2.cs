// Stands in for the host framework's ILiteralExpression2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILiteralExpression2 : ILiteralExpression
	{
		TypeClass OriginalType { get; }

		ulong ULongValue { get; }
	}
}
