using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	#region GsdScanner

	/// <summary>
	/// This class reads a GSD-File and returns tokens.
	/// </summary>
	internal class GsdScanner
	{
		/// <summary>
		/// Inside a quoted string only the closing quote and the line-continuation backslash need
		/// special handling.
		/// </summary>
		static readonly char[] visibleStringDelimiters = { '\"', '\\' };
		private string _stLine; // current line
		private int _nLineOffset;  // current position in line
		private int _nLineCount;
		private readonly TextReader _reader;
		/// <summary>
		/// Extra printable characters that ReadString accepts besides name characters and spaces.
		/// </summary>
		private readonly char[] _otherChars =
			{
				'+', '*', '/', '\u003C', '\u003E', '(', ')', '[', ']', '{', '}',
				'!', '$', '%', '&', '?', '´', '^', '|', '=', '#', ';', ',', ':', '`'
			};

		#region auxiliary

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="reader">The TextReader containing GSD-Text.</param>
		internal GsdScanner (TextReader reader)
		{
			_reader = reader;
			_nLineCount = 0;

			// Construction already consumes everything up to and including the start keyword line
			// and throws if it is missing.
			SkipToStartDelim();
		}

		/// <summary>
		/// Returns the next token. 
		/// </summary>
		/// <returns>The returned token</returns>
		internal GsdToken NextToken(bool bSkipWhitespace)
		{
			return NextToken(bSkipWhitespace, false);
		}

		/// <summary>
		/// Returns the next token. 
		/// </summary>
		/// <returns>The returned token</returns>
		internal GsdToken NextToken(bool bSkipWhitespace, bool bDashAsSymbol)
		{
			if (bSkipWhitespace) SkipWhitespace();
			// Reading past the last line is reported as an exception rather than as a token.
			if (_stLine == null) throw new GsdEndOfFileException();

			// Reaching the end of the line advances the reader, so the following call already sees
			// the next line.
			if (_nLineOffset == _stLine.Length)
			{
				GotoNextLine();
				return GsdToken.EndOfLine;
			}

			char c = _stLine[_nLineOffset];

			if (IsAtWhitespace())
			{
				return GetWhitespaceToken();
			}
			
			// A semicolon starts a comment, so the rest of the line is dropped and reported as end
			// of line.
			if (c == ';')
			{
				GotoNextLine();
				return GsdToken.EndOfLine;
			}
			// With bDashAsSymbol set, a '-' ends a keyword and comes back as its own symbol, which
			// lets ReadNumber detect a sign.
			if (IsNameChar(c, bDashAsSymbol))
			{
				return GetKeywordToken(bDashAsSymbol);
			}
			else
			{
				_nLineOffset++;
				return new GsdToken(c.ToString(), GsdTokenType.Symbol);
			}
		}

		/// <summary>
		/// Skips whitespace, ignores comments and recognizes strings with backslash at the end of line.
		/// </summary>
		internal void SkipWhitespace()
		{
			while (_stLine != null && _nLineOffset != _stLine.Length)
			{
				char c = _stLine[_nLineOffset];
				switch (c)
				{
					case (char)9:
					case (char)32:
						_nLineOffset++;
						break;
					case ';':
						_nLineOffset = _stLine.Length;
						break;
					// A backslash continues the line only when nothing but whitespace or a comment
					// follows it; any other text makes the line invalid.
					case '\\':
						_nLineOffset++;
						SkipWhitespace();
						if (_nLineOffset != _stLine.Length)
							throw CreateErrorInvalidLine(CurrentLine);
						else
							GotoNextLine();
						break;
					default:
						return;
				}
			}
		}

		internal void SkipLine()
		{
			GotoNextLine();
		}

		/// <summary>
		/// Reads the next token in the stream an checks, if this token is a symbol.
		/// </summary>
		internal void ReadSymbol(bool bSkipWhitespace, string stSymbol)
		{
			bool dashAsSymbol = false;

			if (stSymbol.Equals("-"))
				dashAsSymbol = true;

			GsdToken token = NextToken(bSkipWhitespace, dashAsSymbol);

			if (token.TokenType != GsdTokenType.Symbol || !token.String.Equals(stSymbol))
				throw CreateErrorSymbol(token, stSymbol);
		}

		/// <summary>
		/// Reads a run of unquoted text at the current position without skipping leading
		/// whitespace; an empty run is an error.
		/// </summary>
		internal string ReadString()
		{
			int nFirst = _nLineOffset;
			while (_nLineOffset < _stLine.Length && IsStringCharOrSpace(_stLine[_nLineOffset]))
			{
				_nLineOffset++;
			}
			if (nFirst == _nLineOffset) throw CreateErrorInvalidLine(CurrentLine);
			return _stLine.Substring(nFirst, _nLineOffset - nFirst);
		}

		internal string ReadVisibleString(bool bSkipWhitespace)
		{
			string ret = null;

			int nFirstLine = CurrentLine;

			ReadSymbol(bSkipWhitespace, "\"");

			int nFirst = _nLineOffset;

			// Quoted strings may span lines: a backslash at the very end of a line joins the next
			// line's text, starting from its first column.
			while (_nLineOffset < _stLine.Length)
			{
				int nPos = _stLine.IndexOfAny(visibleStringDelimiters, _nLineOffset, _stLine.Length - _nLineOffset);
				if (nPos < 0) throw CreateErrorVisibleString(nFirstLine);
				_nLineOffset = nPos;
				string stAdd = null;
				switch (_stLine[_nLineOffset])
				{
					case '"':
						stAdd = _stLine.Substring(nFirst, _nLineOffset - nFirst);
						_nLineOffset++;
						if (ret == null)
							ret = stAdd;
						else
							ret += stAdd;
						return ret;
					case '\\':
						_nLineOffset++;
						// A backslash in the middle of the line is kept as ordinary text; only one
						// at the end acts as continuation.
						if (_nLineOffset == _stLine.Length)
						{
							stAdd = _stLine.Substring(nFirst, _nLineOffset - 1 - nFirst);

							if (ret == null)
								ret = stAdd;
							else
								ret += stAdd;
							GotoNextLine();
							nFirst = 0;
						}
						break;
					default:
						break;
				}

			}
			throw CreateErrorVisibleString(nFirstLine);
		}

		/// <summary>
		/// Reads bytes separated by commas or whitespace, each 0 to 255, and stops at the first
		/// other character.
		/// </summary>
		internal byte[] ReadOctetString()
		{
			List<Byte> arrByte = new List<Byte>();

			while (_nLineOffset < _stLine.Length)
			{
				long lValue = ReadNumber(true);

				//check the range of the number
				if (lValue < 0 || lValue > 255)
					throw CreateErrorNumericRange(lValue, 0, 255);

				arrByte.Add((byte)lValue);

				SkipWhitespace();
				// Stops on any character other than a digit or a comma, leaving it for the caller.
				if (_nLineOffset < _stLine.Length && !IsDecChar(_stLine[_nLineOffset]))
				{
					if (_stLine[_nLineOffset] != ',')
						break;
					_nLineOffset++;
				}

			}

			return arrByte.ToArray();
		}

		internal void ReadEndOfLine(bool bSkipWhitespace)
		{
			while (_nLineOffset != _stLine.Length)
			{
				char c = _stLine[_nLineOffset];
				switch (c)
				{
					case (char)9:
					case (char)32:
						_nLineOffset++;
						break;
					case ';':
						_nLineOffset = _stLine.Length;
						break;
					case '\\':
						// Trailing whitespace after the backslash is ignored when deciding whether
						// it is a continuation.
						if (_stLine.TrimEnd(new char[0]).Length == _nLineOffset + 1)
						{
							GotoNextLine();
							continue;
						}
						else
						{ // there are more chars after the backslash
							throw CreateErrorInvalidLine(CurrentLine);
						}
					default:
						return;
				}
			}
			// Reached only at end of line, so the reader always stands at the next line
			// afterwards.
			GotoNextLine();
		}

		internal long ReadNumber(bool bSkipWhitespace)
		{
			bool bNeg = false;
			GsdToken token = NextToken(bSkipWhitespace, true);
			// A leading '-' is accepted only as a sign and must be followed directly by the
			// number, without whitespace.
			if (token.TokenType == GsdTokenType.Symbol)
			{
				if (!token.String.Equals("-"))
					throw CreateErrorSymbol(token, "-");
				bNeg = true;
				token = NextToken(false, true);
			}
			if (token.TokenType != GsdTokenType.Keyword)
				throw CreateErrorToken(token, GsdTokenType.Keyword);
			long lValue;

			//parse the number
			if (!ParseNumber(token.String, out lValue))
				throw CreateErrorNoNumber(token);

			if (bNeg)
				return -lValue;
			return lValue;
		}

		internal bool ReadBoolean(bool bSkipWhitespace)
		{
			long lValue = ReadNumber(bSkipWhitespace);
			switch (lValue)
			{
				case 0:
					return false;
				case 1:
					return true;
				default:
					throw CreateErrorNumericRange(lValue, 0, 1);
			}
		}

		/// <param name="st">the string that contains a number written in the syntax of GSD.</param>
		internal bool ParseNumber(string st, out long lValue)
		{
			bool bHex = false;
			bool bNeg = false;
			int i = 0;
			// Set before any early return so a failed parse leaves a defined value.
			lValue = Int64.MinValue;

			//if string is empty
			if (st.Length == 0)
				return false;

			//check if the string has a minus at the beginning
			if (st[i] == '-')
			{
				bNeg = true;
				i++;
				if (i == st.Length)
					return false; //if the string only contained a minus
			}

			//check if the string has the prefix for a hexadecimal value
			if (i + 1 < st.Length)
			{
				// Only a lowercase "0x" prefix is recognised; "0X" fails the decimal digit check.
				if (st[i] == '0' && st[i + 1] == 'x')
				{
					bHex = true;
					i += 2;
					if (i == st.Length)
						return false; //if the string only contained the prefix                
				}
			}

			//check if the characters are valid for the number base
			if (bHex)
			{
				for (int j = i; j < st.Length; j++)
				{
					if (!IsHexChar(st[j]))
						return false;
				}
			}
			else
			{
				for (int j = i; j < st.Length; j++)
				{
					if (!IsDecChar(st[j]))
						return false;
				}
			}

			//check if the string contained no valid number characters
			if (i == st.Length)
				return false;

			//parse the number
			if (bHex)
			{
				// Digit strings too long for Int64 make Convert throw OverflowException instead of
				// returning false.
				lValue = Convert.ToInt64(st.Substring(i), 16);
			}
			else
			{
				lValue = Convert.ToInt64(st.Substring(i), 10);
			}

			//handle the numeric sign
			if (bNeg)
				lValue *= -1;

			return true;
		}
		#endregion

		#region properties
		/// <summary>
		/// Read the value of the StartOfLine of the Reader.
		/// </summary>
		internal bool StartOfLine
		{
			get { return _nLineOffset == 0 || _stLine == null; }
		}

		/// <summary>
		/// Read the value of the EndOfLine of the Reader.
		/// </summary>
		internal bool EndOfLine
		{
			get { return _nLineOffset == _stLine.Length; }
		}

		/// <summary>
		/// Read the value of the EndOfFile of the Reader.
		/// </summary>
		internal bool EndOfFile
		{
			get { return _stLine == null; }
		}

		/// <summary>
		/// Read the value of the CurrentLine of the Reader.
		/// </summary>
		internal int CurrentLine
		{
			get { return _nLineCount; }
		}

		/// <summary>
		/// Read the value of the LineContent of the Reader.
		/// </summary>
		internal string LineContent
		{
			get { return _stLine; }
		}
		#endregion

		#region help

		protected GsdToken GetKeywordToken(bool bDashAsSymbol)
		{
			int nStart = _nLineOffset;
			while (_nLineOffset < _stLine.Length)
			{
				char c = _stLine[_nLineOffset];
				if (IsNameChar(c, bDashAsSymbol))
					_nLineOffset++;
				else
					break;
			}
			int nLength = _nLineOffset - nStart;
			return new GsdToken(_stLine.Substring(nStart, nLength), GsdTokenType.Keyword);
		}

		protected GsdToken GetWhitespaceToken()
		{
			SkipWhitespace();
			return GsdToken.Whitespace;
		}

		/// <summary>
		/// Search start delimiter of GSD-File. A line has to start with the keyword '#Profibus_DP'.
		/// </summary>
		protected void SkipToStartDelim()
		{
			string stStartDelim = "#Profibus_DP";
			GotoNextLine();
			while (_stLine != null)
			{
				// The start keyword is matched case-insensitively and must be followed by nothing
				// but whitespace or a comment.
				if (_stLine.TrimStart(new char[0]).StartsWith(stStartDelim, StringComparison.CurrentCultureIgnoreCase))
				{
					_nLineOffset = _stLine.Length - _stLine.TrimStart(new char[0]).Length + stStartDelim.Length;
					if (NextToken(true).TokenType == GsdTokenType.EndOfLine)
						break;
				}
				GotoNextLine();
			}
			if (_stLine == null)
				throw new GsdException(GsdErrorID.NO_START_DELIM);
		}

		/// <summary>
		/// Test, if the scanner is at a position containing whitespace.
		/// </summary>
		protected bool IsAtWhitespace()
		{
			char c = _stLine[_nLineOffset];
			switch (c)
			{
				case (char)9:
				case (char)32:
					return true;
				case '\\':
					// A backslash counts as whitespace only as the last non-blank character of the
					// line, matching the continuation rule.
					if (_stLine.TrimEnd(new char[0]).Length == _nLineOffset + 1)
						return true;
					else
						return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Test, if a char is valid for a name.
		/// </summary>
		protected bool IsNameChar(char c, bool bDashAsSymbol)
		{
			if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == '_')
				return true;
			if (c == '-' && !bDashAsSymbol)
				return true;

			return false;
		}

		protected bool IsStringCharOrSpace(char c)
		{
			if (IsNameChar(c, false))
				return true;
			if (c == ' ')
				return true;
			if (Array.IndexOf(_otherChars, c) >= 0)
				return true;
			return false;
		}

		protected bool IsWhitespaceChar(char c)
		{
			if (c == ' ' || c == '\t')
				return true;
			return false;
		}

		/// <summary>
		/// Test, if a char is a decimal digit.
		/// </summary>
		protected bool IsDecChar(char c)
		{
			return (c >= '0' && c <= '9');
		}


		/// <summary>
		/// Test, if a char is a hexadecimal digit.
		/// </summary>
		protected bool IsHexChar(char c)
		{
			return (IsDecChar(c) || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f'));
		}

		/// <summary>
		/// Let the TextReader jump to the next line. 
		/// </summary>
		protected void GotoNextLine()
		{
            while ( true ) {
                _stLine = _reader.ReadLine();
                if (_stLine != null) _nLineCount++;
                // Lines consisting only of whitespace are skipped but still counted, so
                // CurrentLine stays a true file line number; empty lines are kept.
                if (!string.IsNullOrEmpty(_stLine) && Char.IsWhiteSpace(_stLine[0]) && _stLine.Trim().Length == 0) continue;
                break;
            }
            _nLineOffset = 0;
		}

		internal GsdException CreateErrorInvalidLine(int currentLine)
		{
			return new GsdException(string.Format("Invalid Line: '{0}'", GetTextFragment(LineContent, 80)))
				{
					LineNr = currentLine
				};
		}

		private string GetTextFragment(string txt, int length)
		{
			if (txt.Length > length)
			{
				return txt.Substring(0, length) + "  ...";
			}
			return txt;
		}

		internal GsdException CreateErrorNoNumber(GsdToken token)
		{
			return new GsdException(string.Format("Invalid number '{0}'", token.String))
				{
					LineNr = CurrentLine
				};
		}

		internal GsdException CreateErrorToken(GsdToken token, GsdTokenType expectedTokenType)
		{
			return new GsdException(string.Format("Unexpected Token '{0}'", token.String))
				{
					LineNr = CurrentLine
				};
		}

		internal GsdException CreateErrorNumericRange(long lValue, long min, long max)
		{
			return new GsdException("Value out of range: " + lValue)
				{
					LineNr = CurrentLine
				};
		}

		internal GsdException CreateErrorSymbol(GsdToken token, string expectedSymbol)
		{
			return new GsdException(string.Format("Unexpected Symbol '{0}'", token.String))
				{
					LineNr = CurrentLine,
					ErrorID = GsdErrorID.INVALID_LINE_N
				};
		}

		internal GsdException CreateErrorVisibleString(int nFirstLine)
		{
			return new GsdException("Invalid visible string.")
				{
					LineNr = nFirstLine
				};
		}

		internal GsdException CreateErrorUnknownKeyword(string stKeyword)
		{
			return new GsdException(string.Format("Unknown Keyword: \"{0}\"", stKeyword))
				{
					LineNr = CurrentLine
				};
		}

		internal GsdException CreateErrorNoLineStart()
		{
			return new GsdException("Not at start of line")
				{
					LineNr = CurrentLine
				};
		}

		#endregion
	}
	#endregion
}
