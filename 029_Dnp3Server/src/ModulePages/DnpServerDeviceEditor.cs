/*
 * Device editor for the DNP server device. When the base class asks for pages, it adds only the
 * general parameters page, built with the editor's frame.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Server.ModulePages
{
    [TypeGuid("{04ec33a8-66fe-4b21-8d80-0e281e38336f}")]
    public class DnpServerDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            AddEditorPages(new DnpServerGeneralParametersPage(DeviceEditorFrame));
        }
    }
}
