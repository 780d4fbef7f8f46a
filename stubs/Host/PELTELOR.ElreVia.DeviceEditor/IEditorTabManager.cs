// Stands in for the host framework's IEditorTabManager.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorTabManager
	{
		void SelectEditorTab(string stTabName);
	}
}
