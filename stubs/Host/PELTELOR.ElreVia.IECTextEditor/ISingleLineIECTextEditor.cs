// Stands in for the host framework's ISingleLineIECTextEditor: a one-line IEC text editor control.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface ISingleLineIECTextEditor
	{
		System.Windows.Forms.Control Control { get; }

		string Text { get; set; }

		event EventHandler TextChanged;

		System.Drawing.Font Font { get; set; }

		PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

		int SelectionStart { get; }

		int SelectionLength { get; }

		void Select(int nStart, int nLength);

		void SelectAll();
	}
}
