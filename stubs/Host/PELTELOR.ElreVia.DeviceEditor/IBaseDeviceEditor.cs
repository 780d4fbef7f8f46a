// Stands in for the host framework's IBaseDeviceEditor.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IBaseDeviceEditor
	{
		IEditorPage[] Pages { get; }

		void Reload();

		void Save(bool bCommit);
	}
}
