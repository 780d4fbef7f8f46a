// Stands in for the host framework's SyntaxStyle: the colours and font style of one kind of token in the source text editor.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class SyntaxStyle
	{
		public SyntaxStyle(SynEdProperties properties, Color foreground, Color background, FontStyle fontStyle)
		{
			Foreground = foreground;
			Background = background;
			FontStyle = fontStyle;
		}

		public Color Foreground { get; private set; }

		public Color Background { get; private set; }

		public FontStyle FontStyle { get; private set; }
	}
}
