// Stands in for the host framework's FieldChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class FieldChangedEventArgs : EventArgs
	{
		public FieldChangedEventArgs(int nFieldIndex, string stText)
		{
			FieldIndex = nFieldIndex;
			Text = stText;
		}

		public int FieldIndex { get; }

		public string Text { get; }
	}
}
