// Stands in for the host framework's TextBoxTreeTableViewEditor: the cell editor that edits a value as text.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();

		/// <summary>
		/// A text box holding the cell's value as text (or the key typed to start the edit); the value itself travels in its Tag.
		/// </summary>
		public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			object value = node.CellValues[nColumnIndex];
			return new TextBox { Text = cImmediate != '\0' ? cImmediate.ToString() : Convert.ToString(value), Tag = value };
		}

		/// <summary>
		/// The edited text as a value of the type the cell held.
		/// </summary>
		public virtual object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return ConvertFromString(control.Text, control.Tag != null ? control.Tag.GetType() : null);
		}

		public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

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
