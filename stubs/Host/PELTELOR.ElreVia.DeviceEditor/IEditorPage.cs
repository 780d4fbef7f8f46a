// Stands in for the host framework's IEditorPage.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorPage
	{
		System.Windows.Forms.Control Control { get; }

		string PageName { get; }
	}
}
