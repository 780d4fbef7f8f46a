// Stands in for the host framework's KindOfLiteral.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum KindOfLiteral
	{
		BOOL,
		INTEGER,
		UINT,
		REAL,
		STRING,
		K_STRING_LITERAL = STRING,
		KindOf_StringLit = STRING,
		INT64ALONE,
		UINT64ALONE,
		Boolean = 7,
		Real,
		SignedInt,
		String,
		UnsignedInt
	}
}
