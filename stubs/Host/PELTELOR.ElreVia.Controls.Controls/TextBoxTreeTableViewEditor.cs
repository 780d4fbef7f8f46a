// Stands in for the host framework's TextBoxTreeTableViewEditor: the cell editor that edits a value as text.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();

		// Turns the edited text into a value of the cell's type ("0x" marks a hexadecimal number).
		protected virtual object ConvertFromString(string stText, Type type)
		{
			if (type == null || type == typeof(string))
				return stText;
			if (stText.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && type.IsPrimitive)
				return Convert.ChangeType(Convert.ToUInt64(stText.Substring(2), 16), type, System.Globalization.CultureInfo.InvariantCulture);
			return System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFromInvariantString(stText);
		}
	}
}
