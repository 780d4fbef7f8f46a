// Stands in for the host framework's POU editor: the frame that shows the implementation editor of POU objects.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUEditor
{
	[TypeGuid("{2E5A7B61-0C4D-4B8E-9F1A-6D3C2B1A0E91}")]
	public class HostPOUEditor : PELTELOR.ElreVia.POUEditor.HostImplementationEditorFrame, IPOUEditor
	{
	}
}
