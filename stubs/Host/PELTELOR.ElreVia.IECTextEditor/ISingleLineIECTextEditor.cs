// Stands in for the host framework's ISingleLineIECTextEditor: a one-line IEC text editor control.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface ISingleLineIECTextEditor
	{
		System.Windows.Forms.Control Control { get; }

		string Text { get; set; }

		event EventHandler TextChanged;
	}
}
