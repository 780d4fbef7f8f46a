// Stands in for the host framework's IEditorPageAppearance2.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorPageAppearance2 : IEditorPageAppearance
	{
		bool HasOnlineMode { get; }
	}
}
