/*
 * Builds the editor for a controlled station by overriding CreatePages. The override registers the
 * data link layer page, created with the editor's own frame.
 */
namespace Iec104.Client.ModulePages
{
    using System.Security.Permissions;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.DeviceRegistry;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Utilities;

    using CodeBaseUI.DeviceEditor;

    /// <summary>
    /// Represents the device editor for editing of a controlled station.
    /// </summary>
    [TypeGuid("{fc03532e-fb45-4f80-ba05-48bc594c71a4}")]
    public class ControlledStationDeviceEditor : AbstractDeviceEditor
    {
        /// <inheritdoc />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // The page is handed to AddEditorPages as soon as it is created, and no reference to
            // it is kept here.
            this.AddEditorPages(
                new ControlledStationDataLinkLayerPage(this.DeviceEditorFrame));
        }
    }
}
