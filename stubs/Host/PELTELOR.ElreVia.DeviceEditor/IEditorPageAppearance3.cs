// Stands in for the host framework's IEditorPageAppearance3.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorPageAppearance3 : IEditorPageAppearance2
	{
		IList<Control> OnlineModeExcludeList { get; }

		bool IsOnline { set; }
	}
}
