// Stands in for the host framework's property accessor editor: the frame that shows the implementation editor of property accessor objects.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyEditor
{
	[TypeGuid("{2E5A7B61-0C4D-4B8E-9F1A-6D3C2B1A0E95}")]
	public class HostPropertyAccessorEditor : PELTELOR.ElreVia.POUEditor.HostImplementationEditorFrame, IPropertyAccessorEditor
	{
	}
}
