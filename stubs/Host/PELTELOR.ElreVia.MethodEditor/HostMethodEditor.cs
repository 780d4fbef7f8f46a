// Stands in for the host framework's method editor: the frame that shows the implementation editor of method objects.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MethodEditor
{
	[TypeGuid("{2E5A7B61-0C4D-4B8E-9F1A-6D3C2B1A0E93}")]
	public class HostMethodEditor : PELTELOR.ElreVia.POUEditor.HostImplementationEditorFrame, IMethodEditor
	{
	}
}
