// Stands in for the host framework's AttributedString: a piece of text shown either plainly or as a link.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class AttributedString
	{
		private AttributedString(string stText, bool bLinkLabel)
		{
			Text = stText;
			IsLinkLabel = bLinkLabel;
		}

		public string Text { get; private set; }

		public bool IsLinkLabel { get; private set; }

		public static AttributedString CreateNormalString(string stText)
		{
			return new AttributedString(stText, false);
		}

		public static AttributedString CreateLinkLabelString(string stText)
		{
			return new AttributedString(stText, true);
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
