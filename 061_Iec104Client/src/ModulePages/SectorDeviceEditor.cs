/*
 * Defines the sector editor, which fills itself with three pages that share one editor frame.
 */
namespace Iec104.Client.ModulePages
{
    using PELTELOR.ElreVia.Core.Components;

    using CodeBaseUI.DeviceEditor;

    /// <summary>
    /// Device editor for IEC 60870-5-104 Sector
    /// </summary>
    [TypeGuid("a3721ed7-f53f-4e95-8b7c-b0a00fc55180")]
    public class SectorDeviceEditor : AbstractDeviceEditor
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // Pages are added in this order: mapping, link layer, application layer. Each page
            // gets the same frame.
            this.AddEditorPages(new SectorMappingPage(this.DeviceEditorFrame));
            this.AddEditorPages(new SectorDataLinkLayerPage(this.DeviceEditorFrame));
            this.AddEditorPages(new SectorApplicationLayerPage(this.DeviceEditorFrame));
        }
    }
}
