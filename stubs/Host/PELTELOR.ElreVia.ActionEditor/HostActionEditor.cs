// Stands in for the host framework's action editor: the frame that shows the implementation editor of action objects.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ActionEditor
{
	[TypeGuid("{2E5A7B61-0C4D-4B8E-9F1A-6D3C2B1A0E92}")]
	public class HostActionEditor : PELTELOR.ElreVia.POUEditor.HostImplementationEditorFrame, IActionEditor
	{
	}
}
