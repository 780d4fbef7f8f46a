// Stands in for the host framework's ITokenMarker: colours the lines of the source text editor and answers its editing questions.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITokenMarker
	{
		object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested);

		string NoWordSep { get; }

		string WordBreakChars { get; }

		bool AfterKeyDown(SynEdControl syned, KeyEventArgs e);

		bool AfterUserInput(SynEdControl control, char ch);

		string AutoIndent(SynEdControl control, int nLine);

		bool BeforeUserInput(SynEdControl control, char ch);

		void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength);

		Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken);

		int GetIndentForLine(SynEdControl control, int nLine);

		bool OpenIntellisenseOnUserInput(SynEdControl syned);

		bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition);

		void QueryStartQuickTip(SynEdControl syned, int position);

		bool ReplaceIntelliSenseToken(SynEdControl control, Token token);
	}
}
