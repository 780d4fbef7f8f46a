// Stands in for the host framework's transition editor: the frame that shows the implementation editor of transition objects.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TransitionEditor
{
	[TypeGuid("{2E5A7B61-0C4D-4B8E-9F1A-6D3C2B1A0E94}")]
	public class HostTransitionEditor : PELTELOR.ElreVia.POUEditor.HostImplementationEditorFrame, ITransitionEditor
	{
	}
}
