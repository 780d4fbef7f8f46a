/*
 * Colours the lines of a code view from tokens that were computed in advance, one STCodeLine per
 * view line, instead of parsing the text it is handed. MarkTokens splits each token's text at
 * tabs, spaces and line breaks and reports each piece with a type byte from GetTokenTypeByte.
 * After the first exception it switches for good to the default marker. GetIndentForLine counts
 * leading tabs from the same tokens, and the other editor hooks return fixed "do nothing" values.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STCode
{
	public class TokenMarker : ITokenMarker
	{
		// Token types
		public static readonly byte BOOLEAN = 10;
		public static readonly byte DATE = 11;
		public static readonly byte DATE_AND_TIME = 12;
		public static readonly byte DURATION = 13;
		public static readonly byte TIME_OF_DAY = 14;
		public static readonly byte DOUBLE_BYTE_STRING = 15;
		public static readonly byte SINGLE_BYTE_STRING = 16;
		public static readonly byte INTEGER = 17;
		public static readonly byte REAL = 18;
		public static readonly byte COMMENT = 19;
		public static readonly byte PRAGMA = 20;
		public static readonly byte DIRECT_VARIABLE = 21;
		public static readonly byte IDENTIFIER = 22;
		public static readonly byte OPERATOR = 23;
		public static readonly byte KEYWORD = 24;
		public static readonly byte DOC_COMMENT = 25;
		public static readonly byte REGION_PRAGMA = 26;
		public static readonly byte ERROR = 100;

		/// <summary>
		/// Indexed by view line number, so line n of the view must match entry n here.
		/// </summary>
		List<STCodeLine> _lines;
        /// <summary>
        /// Set once after the first exception and never reset, so every later line goes to the
        /// default marker.
        /// </summary>
        bool _bColoringFailed;
        ITokenMarker _defaultTokenMarker;

		public TokenMarker(List<STCodeLine> lines, ITokenMarker defaultTokenMarker)
		{
			_lines = lines;
            _defaultTokenMarker = defaultTokenMarker;
            _bColoringFailed = false;
        }
		
		private byte GetTokenTypeByte(ESTOptions type)
		{
			switch(type)
			{
				case ESTOptions.Boolean_Literal:
					return BOOLEAN;
                case ESTOptions.Comment_Docu:
					return DOC_COMMENT;
                case ESTOptions.Comment_Normal:
					return COMMENT;
                case ESTOptions.DATE_AND_TIME_Literal:
					return DATE_AND_TIME;
                case ESTOptions.DATE_Literal:
					return DATE;
                case ESTOptions.Direct_Variable:
					return DIRECT_VARIABLE;
				case ESTOptions.Disassembly:
					return PRAGMA;
                case ESTOptions.DoubleByte_String_Literal:
					return DOUBLE_BYTE_STRING;
                case ESTOptions.Error:
					return ERROR;
                case ESTOptions.Identifier:
					return IDENTIFIER;
                case ESTOptions.Implicit:
					return ERROR;
                case ESTOptions.Integer_Literal:
					return INTEGER;
                case ESTOptions.Keyword:
					return KEYWORD;
                case ESTOptions.Operator:
					return OPERATOR;
                case ESTOptions.Pragma:
					return PRAGMA;
                case ESTOptions.Real_Literal:
					return REAL;
                case ESTOptions.Region:
					return REGION_PRAGMA;
                case ESTOptions.SingleByte_String_Literal:
					return SINGLE_BYTE_STRING;
				case ESTOptions.TIME_Literal:
                case ESTOptions.TIME_OF_DAY_Literal:
                    return TIME_OF_DAY;
				default: 
					return ERROR;
			}

		}

		#region ITokenMarker Members

        public object MarkTokens(object prevContext, object currentContext, PELTELOR.ElreVia.Controls.Controls.ITokenHandler tokenHandler, int nLine, string stLine, System.Drawing.Graphics graphics, out bool bNextLineRequested)
		{
            if (_bColoringFailed)
            {
                _defaultTokenMarker.MarkTokens(prevContext, currentContext, tokenHandler, nLine, stLine, graphics, out bNextLineRequested);
            }
            else
            {
                try
                {
                    // A line index past the end of the stored lines produces no tokens at all.
                    if (nLine < _lines.Count)
                    {
                        STCodeLine stCodeLine = _lines[nLine];
                        // Running column offset within the line, advanced by each piece that is
                        // reported.
                        int iLineCounter = 0;

                        foreach (STToken token in stCodeLine.TokenList)
                        {
                            string flexText = token.Text;
                            byte localTokenType = GetTokenTypeByte(token.Type);
                            if (flexText != null && flexText != string.Empty)
                            {
                                // The capturing group makes Regex.Split keep the separators as
                                // pieces. For "a b" the pieces are "a", " ", "b", reported at
                                // offsets 0, 1, 2, each one character long.
                                string stPattern = @"(\r\n|\t| )";
                                foreach (string stToken in Regex.Split(flexText, stPattern))
                                {
                                    // Adjacent separators produce empty pieces, which are skipped.
                                    if (stToken != string.Empty)
                                    {
                                        int nTokenLength = stToken.Length;
                                        byte nType = localTokenType;
                                        if (stToken == "\t")
                                            nType = Token.TAB;
                                        else if(stToken == Environment.NewLine)
                                            continue;
                                        else if (stToken == " ")
                                            nType = Token.WHITESPACE;
                                        else
                                            nType = localTokenType;
                                        // A line-break piece is skipped before this point, so it
                                        // adds nothing to the offset.
                                        tokenHandler.HandleToken(nType, iLineCounter, nTokenLength, graphics, null);
                                        iLineCounter += nTokenLength;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _bColoringFailed = true;
                    // Shows a dialog only in debug builds; release builds fall through silently to
                    // the fallback.
                    System.Diagnostics.Debug.Assert(false, "Syntax coloring failed at line " + nLine + ".\r\n\r\n" + e.Message);

                    // try it again with default marker
                    try
                    {
                        _defaultTokenMarker.MarkTokens(prevContext, currentContext, tokenHandler, nLine, stLine, graphics, out bNextLineRequested);
                    }
                    catch { }
                }
            }
			// Whichever path ran, the caller always gets false and a null context.
			bNextLineRequested = false;
			return null;
		}

		public string NoWordSep
		{
			get
			{
				// Returns the four-letter text "null", not a null reference; the same holds for
				// WordBreakChars and AutoIndent.
				return "null";
			}
		}

		public string WordBreakChars
		{
			get
			{
				return "null";
			}
		}

        public bool AfterKeyDown(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, System.Windows.Forms.KeyEventArgs e)
		{
			return false;
		}

        public bool AfterUserInput(PELTELOR.ElreVia.Controls.Controls.SynEdControl control, char ch)
		{
			return false;
		}

        public string AutoIndent(PELTELOR.ElreVia.Controls.Controls.SynEdControl control, int nLine)
		{
			return "null";
		}

        public bool BeforeUserInput(PELTELOR.ElreVia.Controls.Controls.SynEdControl control, char ch)
		{
			return false;
		}

        public void FindMatchingBracket(PELTELOR.ElreVia.Controls.Controls.SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
		{
			// Both outputs are -1 for every position, so no bracket match is ever reported.
			nBracketOffset = -1;
			nBracketLength = -1;
		}

        public PELTELOR.ElreVia.Controls.Controls.Token FindPreSelectionToken(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = 0;
			// Returns a token with type 0, offset 0 and length 0 for every position.
			return new Token((byte)(0),0,0);
		}

        public int GetIndentForLine(PELTELOR.ElreVia.Controls.Controls.SynEdControl control, int nLine)
		{
			int iIndentCount = 0;
			// Lines past the stored list report an indent of zero.
			if(nLine < _lines.Count)
			{
				foreach(STToken token in _lines[nLine].TokenList)
				{
					string stToken = token.Text;
					if (stToken == "\t")
						iIndentCount++;
					else if (!stToken.StartsWith("\t"))
						break;
					else // is tab token --> indent must also be increased
						iIndentCount += stToken.Split('\t').Length - 1;
				}
			}
			return iIndentCount;
		}

        public bool OpenIntellisenseOnUserInput(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned)
		{
			return false;
		}

        public bool QueryContinueQuickTip(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, int position, ref PELTELOR.ElreVia.Controls.Controls.QuickTipData quickTipData, ref int quickTipPosition)
		{
			return false;
		}

        public void QueryStartQuickTip(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, int position)
		{
		}

        public bool ReplaceIntelliSenseToken(PELTELOR.ElreVia.Controls.Controls.SynEdControl control, PELTELOR.ElreVia.Controls.Controls.Token token)
		{
			return false;
		}


		#endregion
	}

}
