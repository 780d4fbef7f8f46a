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
	}
}
