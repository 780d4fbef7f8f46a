// Stands in for the host framework's IParameterSetEditorFrame2: an editor frame that shows the pages of its editors anew.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IParameterSetEditorFrame2 : IParameterSetEditorFrame
	{
		void UpdatePages(IConnectorEditor editor);
	}
}
