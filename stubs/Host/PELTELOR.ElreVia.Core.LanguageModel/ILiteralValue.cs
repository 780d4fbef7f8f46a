// Stands in for the host framework's ILiteralValue.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILiteralValue
	{
		bool Bool { get; }
		double Float { get; }
		KindOfLiteral KindOf { get; }
		long SignedLong { get; }
		string String { get; }
		ulong UnsignedLong { get; }
	}
}
