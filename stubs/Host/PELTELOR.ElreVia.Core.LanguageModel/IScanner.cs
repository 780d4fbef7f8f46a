// Stands in for the host framework's IScanner.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IScanner
	{
		TokenType GetNext(out IToken token);

		Operator GetOperator(IToken token);

		string GetOperatorText(Operator op);

		void GetConversion(IToken token, out Operator fromType, out Operator toType);

		bool GetBoolean(IToken token);

		void GetDuration(IToken token, ref uint uiDuration, ref bool bOverflow);

		void GetInteger(IToken token, out ulong ulValue, out bool bUnsigned, out Operator type, out bool bOverflow);

		void GetReal(IToken token, out double dValue, out Operator type, out bool bOverflow);

		int Match(TokenType tokenType, bool bIgnoreCase, out IToken token);

		void Initialize(string stText);

		bool IncludeWhitespaces { get; set; }

		bool AllowMultipleUnderlines { get; set; }

		int SourceOffset { get; }

		string GetIdentifier(IToken token);

		string GetTokenText(IToken token);

		bool IncludeComments { get; set; }

		bool IncludePragmas { get; set; }

		bool IncludeEndOfLines { get; set; }

		IToken CurrentToken { get; }

		void SetPosition(IToken token);

		void GetDirectVariable(IToken token, out DirectVariableLocation location, out DirectVariableSize size, out int[] components, out bool bOverflow);
	}
}
