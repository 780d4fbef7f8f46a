/*
 * Builds the IED device editor with three pages (general, mappings and reports), each created on
 * the shared editor frame.
 */
using CodeBaseUI.DeviceEditor;

namespace MMS.Client.IEDs.ModulePages
{
	internal class IedDeviceEditor : AbstractDeviceEditor
	{
		protected override void CreatePages()
		{
			AddEditorPages(new IedGeneralPage(DeviceEditorFrame));
			AddEditorPages(new IedMappingsPage(DeviceEditorFrame));
			AddEditorPages(new IedReportsPage(DeviceEditorFrame));
		}
	}
}
