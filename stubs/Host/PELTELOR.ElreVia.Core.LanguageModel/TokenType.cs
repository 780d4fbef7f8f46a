// Stands in for the host framework's TokenType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum TokenType
	{
		None,
		Comment,
		EOF,
		Identifier,
		Keyword,
		No_More_Tokens,
		Operator,
		TOKEN_DURATION,
		TOKEN_INTEGER,
		TOKEN_NONE,
		EndOfStream,
		Progma,
		Eof = EOF,
		Integer = TOKEN_INTEGER,
		IntegerConstant = TOKEN_INTEGER,
		Underline = Progma + 1,
		StringLiteral,
		WStringLiteral,
		UnfinishedString
	}
}
