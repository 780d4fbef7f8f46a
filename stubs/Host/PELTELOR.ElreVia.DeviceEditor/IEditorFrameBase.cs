// Stands in for the host framework's IEditorFrameBase.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorFrameBase
	{
		IEditorPage GetActiveEditorPage();
	}
}
