/*
 * Searches every page of every base device editor in a device editor frame for controls of a
 * requested WinForms type. The single-control variant returns the first match in that page order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBase.Helper
{
    public static class DeviceEditorViewHelper
    {
        public static IEnumerable<TEditorControl> FindAllDeviceEditorControls<TEditorControl>(IDeviceEditorFrame2 deviceEditorFrame)
            where TEditorControl : Control
        {
            // A null frame gives an empty sequence, which makes FindDeviceEditorControl return
            // null rather than throw.
            if (deviceEditorFrame == null)
                return Enumerable.Empty<TEditorControl>();

            return deviceEditorFrame.BaseDeviceEditors
                .SelectMany(deviceEditor => deviceEditor.Pages)
                .Select(editorPage => editorPage.Control)
                .OfType<TEditorControl>();
        }

        public static TEditorControl FindDeviceEditorControl<TEditorControl>(IDeviceEditorFrame2 deviceEditorFrame)
            where TEditorControl : Control
        {
            return FindAllDeviceEditorControls<TEditorControl>(deviceEditorFrame).FirstOrDefault();
        }
    }
}
