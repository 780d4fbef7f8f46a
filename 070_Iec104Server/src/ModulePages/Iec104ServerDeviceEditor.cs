/*
 * Builds the Iec104ServerDeviceEditor, whose CreatePages adds one page,
 * Iec104ServerGeneralParametersPage, on this editor's DeviceEditorFrame and passes it to
 * AddEditorPages without disposing it here.
 */
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;

namespace Iec104.Server.ModulePages
{
    [TypeGuid("{964A5879-5D42-4E7F-84A4-8F90A5D1CC9D}")]
    public class Iec104ServerDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            this.AddEditorPages(new Iec104ServerGeneralParametersPage(this.DeviceEditorFrame));
        }
    }
}
