// Stands in for the host framework's IEC scanner (the compiler is not rebuilt): it splits a text into whitespace, comments, pragmas, string literals, identifiers, integer, real (Number), duration and date/time literals, operator characters and the keyword PROGRAM (an operator token).
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostScanner : IScanner
	{
		private static readonly Regex s_duration = new Regex(@"\G(?:L?TIME|L?T)#(-?)((?:\d+(?:\.\d+)?(?:d|h|ms|m|s|us|ns)_?)+)", RegexOptions.IgnoreCase);

		private static readonly Regex s_date = new Regex(@"\G(?:(?:D|DATE)#\d+-\d+-\d+|(?:DT|DATE_AND_TIME)#\d+-\d+-\d+-\d+:\d+:\d+(?:\.\d+)?|(?:TOD|TIME_OF_DAY)#\d+:\d+:\d+(?:\.\d+)?)(?![\w#])", RegexOptions.IgnoreCase);

		private static readonly Regex s_durationPart = new Regex(@"(\d+(?:\.\d+)?)(d|h|ms|m|s|us|ns)", RegexOptions.IgnoreCase);

		private static readonly Regex s_integer = new Regex(@"\G(?:([A-Za-z]+)#-?)?(?:(2|8|16)#([0-9A-Fa-f_]+)|(\d[\d_]*))(?![\w#]|\.(?!\.))");

		private static readonly Regex s_real = new Regex(@"\G(?:([A-Za-z]+)#-?)?\d[\d_]*(?:\.\d[\d_]*(?:[Ee][+-]?\d+)?|[Ee][+-]?\d+)(?![\w#])");

		private static readonly Regex s_identifier = new Regex(@"\G[A-Za-z_][A-Za-z0-9_]*");

		private static readonly Regex s_whitespace = new Regex(@"\G\s+");

		private static readonly Regex s_direct = new Regex(@"\G%([IQM])([XBWDL]?)(\d+(?:\.\d+)*)", RegexOptions.IgnoreCase);

		private string _stText = string.Empty;

		private int _nPosition;

		public HostScanner(string stText)
		{
			Initialize(stText);
		}

		public bool IncludeWhitespaces { get; set; }

		public bool AllowMultipleUnderlines { get; set; }

		public bool IncludeComments { get; set; } = true;

		public bool IncludePragmas { get; set; } = true;

		/// <summary>
		/// Held as set: the stand-in reads line ends as whitespace.
		/// </summary>
		public bool IncludeEndOfLines { get; set; }

		/// <summary>
		/// The token at the current position, which <see cref="SetPosition"/> can return to.
		/// </summary>
		public IToken CurrentToken
		{
			get { return Scan(_nPosition); }
		}

		public void SetPosition(IToken token)
		{
			_nPosition = ((HostToken)token).Offset;
		}

		public int SourceOffset
		{
			get { return _nPosition; }
		}

		public void Initialize(string stText)
		{
			_stText = stText ?? string.Empty;
			_nPosition = 0;
		}

		public TokenType GetNext(out IToken token)
		{
			while (true)
			{
				HostToken next = Scan(_nPosition);
				_nPosition += next.Length;
				token = next;
				if ((next.Type != TokenType.None || IncludeWhitespaces) && (next.Type != TokenType.Comment || IncludeComments) && (next.Type != TokenType.Progma || IncludePragmas))
					return next.Type;
			}
		}

		/// <summary>
		/// Moves past the next token when it is of the type, and returns its length (-1 when it is not).
		/// </summary>
		public int Match(TokenType tokenType, bool bIgnoreWhitespaces, out IToken token)
		{
			int nPosition = _nPosition;
			HostToken next = Scan(nPosition);
			while (bIgnoreWhitespaces && next.Type == TokenType.None && next.Length > 0)
			{
				nPosition += next.Length;
				next = Scan(nPosition);
			}
			token = next;
			if (next.Type != tokenType)
				return -1;
			_nPosition = nPosition + next.Length;
			return next.Length;
		}

		public bool GetBoolean(IToken token)
		{
			return string.Equals(GetTokenText(token), "TRUE", StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsBoolean(string stText)
		{
			return string.Equals(stText, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(stText, "FALSE", StringComparison.OrdinalIgnoreCase);
		}

		public Operator GetOperator(IToken token)
		{
			Operator op;
			if (token.Type == TokenType.Operator)
			{
				switch (GetTokenText(token).ToUpperInvariant())
				{
					case "PROGRAM": return Operator.Program;
					case "[": return Operator.BracketL;
					case "]": return Operator.BracketR;
					case ",": return Operator.Comma;
					case ".": return Operator.Dot;
				}
			}
			if (token.Type == TokenType.Identifier)
				return Array.IndexOf(s_operatorNames, GetTokenText(token).ToUpperInvariant()) >= 0 ? (Operator)Enum.Parse(typeof(Operator), GetTokenText(token).ToUpperInvariant()) : Operator.Standard;
			string stPrefix = ((HostToken)token).Prefix;
			return stPrefix != null && Enum.TryParse(stPrefix, true, out op) ? op : Operator.None;
		}

		/// <summary>
		/// The IEC operators that an identifier names; any other identifier is a standard name (of a POU, variable or type).
		/// </summary>
		private static readonly string[] s_operatorNames = { "ADD", "SUB", "MUL", "DIV", "MOD", "EXPT", "AND", "OR", "XOR", "NOT", "SHL", "SHR", "ROL", "ROR",
			"SEL", "MAX", "MIN", "LIMIT", "MUX", "GT", "GE", "EQ", "NE", "LE", "LT", "ABS", "SQRT", "LN", "LOG", "EXP", "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN" };

		/// <summary>
		/// The two types a conversion function names (INT_TO_REAL: INT and REAL); None for a name that is no conversion.
		/// </summary>
		public void GetConversion(IToken token, out Operator fromType, out Operator toType)
		{
			fromType = toType = Operator.None;
			string[] parts = GetTokenText(token).ToUpperInvariant().Split(new[] { "_TO_" }, StringSplitOptions.None);
			if (parts.Length == 2 && Enum.TryParse(parts[0], out fromType) && Enum.TryParse(parts[1], out toType))
				return;
			fromType = toType = Operator.None;
		}

		/// <summary>
		/// The text of an operator: its keyword, or the bracket or comma it stands for.
		/// </summary>
		public string GetOperatorText(Operator op)
		{
			switch (op)
			{
				case Operator.BracketL: return "[";
				case Operator.BracketR: return "]";
				case Operator.Comma: return ",";
			}
			return op.ToString();
		}

		/// <summary>
		/// The duration in milliseconds.
		/// </summary>
		public void GetDuration(IToken token, ref uint uiDuration, ref bool bOverflow)
		{
			Match match = s_duration.Match(GetTokenText(token));
			double dMilliseconds = 0;
			foreach (Match part in s_durationPart.Matches(match.Groups[2].Value))
			{
				double dValue = double.Parse(part.Groups[1].Value, CultureInfo.InvariantCulture);
				switch (part.Groups[2].Value.ToLowerInvariant())
				{
					case "d": dMilliseconds += dValue * 86400000; break;
					case "h": dMilliseconds += dValue * 3600000; break;
					case "m": dMilliseconds += dValue * 60000; break;
					case "s": dMilliseconds += dValue * 1000; break;
					case "ms": dMilliseconds += dValue; break;
					case "us": dMilliseconds += dValue / 1000; break;
					case "ns": dMilliseconds += dValue / 1000000; break;
				}
			}
			bOverflow = match.Groups[1].Value == "-" || dMilliseconds > uint.MaxValue;
			uiDuration = bOverflow ? 0 : (uint)dMilliseconds;
		}

		public void GetInteger(IToken token, out ulong ulValue, out bool bUnsigned, out Operator type, out bool bOverflow)
		{
			Match match = s_integer.Match(GetTokenText(token));
			type = GetOperator(token);
			int nBase = match.Groups[2].Success ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 10;
			string stDigits = (match.Groups[3].Success ? match.Groups[3].Value : match.Groups[4].Value).Replace("_", string.Empty);
			bUnsigned = nBase != 10;
			bOverflow = false;
			ulValue = 0;
			foreach (char c in stDigits)
			{
				ulong ulNext = ulValue * (ulong)nBase + (ulong)Convert.ToInt32(c.ToString(), 16);
				if (ulNext / (ulong)nBase != ulValue)
					bOverflow = true;
				ulValue = ulNext;
			}
			// A typed literal (USINT#300) overflows beyond its type's range; a based one (SINT#16#FF) is a bit pattern of the type's size.
			ulong ulMax;
			switch (match.Groups[1].Value.ToUpperInvariant())
			{
				case "SINT": ulMax = bUnsigned ? byte.MaxValue : (ulong)sbyte.MaxValue; break;
				case "USINT": case "BYTE": ulMax = byte.MaxValue; break;
				case "INT": ulMax = bUnsigned ? ushort.MaxValue : (ulong)short.MaxValue; break;
				case "UINT": case "WORD": ulMax = ushort.MaxValue; break;
				case "DINT": ulMax = bUnsigned ? uint.MaxValue : (ulong)int.MaxValue; break;
				case "UDINT": case "DWORD": ulMax = uint.MaxValue; break;
				default: ulMax = ulong.MaxValue; break;
			}
			bOverflow |= ulValue > ulMax;
		}

		/// <summary>
		/// The value of a real literal such as "1.5" or "REAL#1.5E3", with the type written before it.
		/// </summary>
		public void GetReal(IToken token, out double dValue, out Operator type, out bool bOverflow)
		{
			string stText = GetTokenText(token);
			type = GetOperator(token);
			dValue = double.Parse(stText.Substring(stText.LastIndexOf('#') + 1).Replace("_", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			bOverflow = double.IsInfinity(dValue);
		}

		/// <summary>
		/// The area (%I, %Q, %M), the size (X, B, W, D, L; none is a bit) and the dotted numbers of a direct address.
		/// </summary>
		public void GetDirectVariable(IToken token, out DirectVariableLocation location, out DirectVariableSize size, out int[] components, out bool bOverflow)
		{
			Match match = s_direct.Match(GetTokenText(token));
			switch (char.ToUpperInvariant(match.Groups[1].Value[0]))
			{
				case 'I': location = DirectVariableLocation.Input; break;
				case 'Q': location = DirectVariableLocation.Output; break;
				default: location = DirectVariableLocation.Memory; break;
			}
			switch (match.Groups[2].Value.ToUpperInvariant())
			{
				case "B": size = DirectVariableSize.Byte; break;
				case "W": size = DirectVariableSize.Word; break;
				case "D": size = DirectVariableSize.DWord; break;
				case "L": size = DirectVariableSize.LWord; break;
				default: size = DirectVariableSize.Bit; break;
			}
			string[] parts = match.Groups[3].Value.Split('.');
			components = new int[parts.Length];
			bOverflow = false;
			for (int i = 0; i < parts.Length; i++)
				bOverflow |= !int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out components[i]);
		}

		public string GetIdentifier(IToken token)
		{
			return GetTokenText(token);
		}

		public string GetTokenText(IToken token)
		{
			HostToken hostToken = (HostToken)token;
			return _stText.Substring(hostToken.Offset, hostToken.Length);
		}

		private HostToken Scan(int nPosition)
		{
			if (nPosition >= _stText.Length)
				return new HostToken(TokenType.TOKEN_NONE, nPosition, 0, null);
			Match match;
			if ((match = s_whitespace.Match(_stText, nPosition)).Success)
				return new HostToken(TokenType.None, nPosition, match.Length, null);
			if (string.CompareOrdinal(_stText, nPosition, "(*", 0, 2) == 0)
				return Until(TokenType.Comment, nPosition, "*)");
			if (string.CompareOrdinal(_stText, nPosition, "//", 0, 2) == 0)
				return Until(TokenType.Comment, nPosition, "\n");
			if (_stText[nPosition] == '{')
				return Until(TokenType.Progma, nPosition, "}");
			if (_stText[nPosition] == '\'' || _stText[nPosition] == '"')
			{
				int nEnd = _stText.IndexOf(_stText[nPosition], nPosition + 1);
				TokenType type = _stText[nPosition] == '\'' ? TokenType.StringLiteral : TokenType.WStringLiteral;
				return nEnd < 0 ? new HostToken(TokenType.UnfinishedString, nPosition, _stText.Length - nPosition, null) : new HostToken(type, nPosition, nEnd + 1 - nPosition, null);
			}
			if ((match = s_direct.Match(_stText, nPosition)).Success)
				return new HostToken(TokenType.DIRECT, nPosition, match.Length, null);
			if ((match = s_duration.Match(_stText, nPosition)).Success)
				return new HostToken(TokenType.TOKEN_DURATION, nPosition, match.Length, null);
			if ((match = s_date.Match(_stText, nPosition)).Success)
				return new HostToken(TokenType.TOKEN_DATETIME, nPosition, match.Length, null);
			if ((match = s_real.Match(_stText, nPosition)).Success)
				return new HostToken(TokenType.Number, nPosition, match.Length, match.Groups[1].Success ? match.Groups[1].Value : null);
			if ((match = s_integer.Match(_stText, nPosition)).Success)
				return new HostToken(TokenType.TOKEN_INTEGER, nPosition, match.Length, match.Groups[1].Success ? match.Groups[1].Value : null);
			// The keyword that starts a program's declaration is an operator token (Operator.Program), as the host's scanner gives it.
			if ((match = s_identifier.Match(_stText, nPosition)).Success && string.Equals(match.Value, "PROGRAM", StringComparison.OrdinalIgnoreCase))
				return new HostToken(TokenType.Operator, nPosition, match.Length, null);
			if (match.Success)
				return new HostToken(match.Value == "_" ? TokenType.Underline : IsBoolean(match.Value) ? TokenType.BoolLiteral : TokenType.Identifier, nPosition, match.Length, null);
			return new HostToken(TokenType.Operator, nPosition, 1, null);
		}

		private HostToken Until(TokenType type, int nPosition, string stEnd)
		{
			int nEnd = _stText.IndexOf(stEnd, nPosition + 1, StringComparison.Ordinal);
			int nLength = nEnd < 0 ? _stText.Length - nPosition : nEnd + stEnd.Length - nPosition;
			return new HostToken(type, nPosition, nLength, null);
		}

		private class HostToken : IToken
		{
			public HostToken(TokenType type, int nOffset, int nLength, string stPrefix)
			{
				Type = type;
				Offset = nOffset;
				Length = nLength;
				Prefix = stPrefix;
			}

			public TokenType Type { get; }

			public int Offset { get; }

			public int Length { get; }

			public int SourceOffset => Offset;

			/// <summary>
			/// The type written before a typed literal, as UDINT in UDINT#5.
			/// </summary>
			public string Prefix { get; }
		}
	}
}
