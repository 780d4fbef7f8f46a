// Stands in for the host framework's TokenType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum TokenType
	{
		None,
		Comment,
		Identifier,
		Keyword,
		Operator,
		TOKEN_DURATION,
		TOKEN_INTEGER,
		TOKEN_NONE,
		Progma,
		Eof = EOF,
		Integer = TOKEN_INTEGER,
		IntegerConstant = TOKEN_INTEGER,
		Underline = Progma + 1,
		StringLiteral,
		WStringLiteral,
		UnfinishedString,
		// The end of the text, under the names the parts use for it.
		EOF = TOKEN_NONE,
		No_More_Tokens = TOKEN_NONE,
		EndOfStream = TOKEN_NONE,
		Number = UnfinishedString + 1,
		WholeNumber = UnfinishedString + 2,
		EOT = EOF,
		SingleQuotedString = UnfinishedString + 3,
		DoubleQuotedString = UnfinishedString + 4,
		BoolLiteral = UnfinishedString + 5,
		EndOfContent = TOKEN_NONE,
		EndOfFile = TOKEN_NONE,
		End = TOKEN_NONE,
		DIRECT = UnfinishedString + 6,
		COMMA = UnfinishedString + 7,
		ID = Identifier,
		Bool = BoolLiteral,
		Error = BoolLiteral + 2,
		NULL,
		Assignment,
		// A date, time-of-day or date-and-time literal (D#2020-01-02, TOD#10:20:30, DT#2020-01-02-10:20:30).
		TOKEN_DATETIME,
	}
}
