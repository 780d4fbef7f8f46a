// Stands in for the host framework's ILiteralExpression.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILiteralExpression : IExpression
	{
		long LongValue { get; }
		ILiteralValue LiteralValue { get; }
		double RealValue { get; }
		ulong ULongValue { get; }
		string StringValue { get; }
		TypeClass ConstantType { get; }
		bool Negative { get; }
	}
}
