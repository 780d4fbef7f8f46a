// Stands in for the host framework's EditorPageAppearanceCallback: the device editor asks it whether a page is shown.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public delegate void EditorPageAppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor);
}
