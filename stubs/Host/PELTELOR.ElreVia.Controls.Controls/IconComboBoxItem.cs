// Stands in for the host framework's IconComboBoxItem: an item of an IconComboBox with text, icon and a tag.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IconComboBoxItem
	{
		public IconComboBoxItem(string text, Icon icon, object tag)
		{
			Text = text;
			Icon = icon;
			Tag = tag;
		}

		public string Text { get; }

		public Icon Icon { get; }

		public object Tag { get; }

		public override string ToString()
		{
			return Text;
		}
	}
}
