// Stands in for the host framework's IEditorPageAppearance.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorPageAppearance
	{
		string PageIdentifier { get; }
	}
}
