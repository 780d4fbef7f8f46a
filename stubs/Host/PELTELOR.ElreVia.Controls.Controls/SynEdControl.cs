// Stands in for the host framework's SynEdControl, its source text editor: a plain text box.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class SynEdControl : TextBox
	{
		public SynEdControl()
		{
			Multiline = true;
			ScrollBars = ScrollBars.Both;
			Buffer = new SynEdBuffer(this);
		}

		public SynEdProperties Properties { get; } = new SynEdProperties();

		public SynEdBuffer Buffer { get; private set; }

		public bool AcceptsEnter
		{
			get { return AcceptsReturn; }
			set { AcceptsReturn = value; }
		}

		public bool AcceptsEscape { get; set; }

		public int CaretPosition
		{
			get { return SelectionStart; }
			set { SelectionStart = value; }
		}

		public bool ControlReturnForNewline { get; set; }

		public int FirstLine { get; set; }

		public int HorizontalOffset { get; set; }

		public bool MultiSelect { get; set; }

		public bool Overwrite { get; set; }

		public bool PaintReadOnlyState { get; set; }

		public Selection[] Selection { get; set; }

		public bool SingleLine
		{
			get { return !Multiline; }
			set { Multiline = !value; }
		}

		public bool ShowZoomButtons { get; set; }

		public bool SingleLineCueEvenIfFocused { get; set; }

		public string SingleLineCueText { get; set; }

		public float ZoomFactor { get; set; } = 1f;

		/// <summary>
		/// Makes the line the first one shown, with the caret at the column; bSelect is not kept.
		/// </summary>
		public void ScrollTo(int nLine, int nColumn, bool bSelect)
		{
			int nOffset = GetFirstCharIndexFromLine(nLine);
			if (nOffset < 0)
				return;
			FirstLine = nLine;
			SelectionStart = nOffset + nColumn;
			ScrollToCaret();
		}

		/// <summary>
		/// The line of the text shown at the given screen line: the text box wraps no lines, so it counts from the first line shown.
		/// </summary>
		public int FindPhysicalLineByScreenLine(int nScreenLine) => FirstLine + nScreenLine;

		public int GetScreenLineStartOffset(int nScreenLine) => GetFirstCharIndexFromLine(FirstLine + nScreenLine);

		public void SetCaretPosition(int nOffset, bool bSelect)
		{
			if (nOffset >= 0)
				SelectionStart = nOffset;
		}

		/// <summary>
		/// Selects the line that holds the caret.
		/// </summary>
		public void SelectLine()
		{
			int nLine = GetLineFromCharIndex(SelectionStart);
			int nStart = GetFirstCharIndexFromLine(nLine);
			if (nStart < 0)
				return;
			int nEnd = nLine + 1 < Lines.Length ? GetFirstCharIndexFromLine(nLine + 1) : TextLength;
			Select(nStart, nEnd - nStart);
		}
	}
}
