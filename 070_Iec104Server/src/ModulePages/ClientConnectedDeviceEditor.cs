/*
 * Builds the client-connected device editor: CreatePages adds mapping, data link layer and
 * application layer pages, each built on this editor's DeviceEditorFrame.
 */
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;

namespace Iec104.Server.ModulePages
{
    [TypeGuid("{5217CC6F-1B83-4D25-AA4F-9596E969E52C}")]
    public class ClientConnectedDeviceEditor : AbstractDeviceEditor
    {
        /// <summary>
        /// CA2000 is suppressed because each page created below goes to AddEditorPages and is not
        /// disposed in this method.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            this.AddEditorPages(new ClientConnectedMappingPage(this.DeviceEditorFrame));
            this.AddEditorPages(new ClientConnectedDataLinkLayerPage(this.DeviceEditorFrame));
            this.AddEditorPages(new ClientConnectedApplicationLayerPage(this.DeviceEditorFrame));
        }
    }
}
