// Stands in for the host framework's IOptionEditor.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionEditor
	{
		System.Windows.Forms.Control CreateControl();

		bool Save(System.Windows.Forms.Control control, ref string stMessage, ref System.Windows.Forms.Control failedControl);
	}
}
