/*
 * Builds the editor for this client-connected device: CreatePages constructs four pages, each
 * given the same DeviceEditorFrame, and registers them through AddEditorPages in the order
 * mapping, data link layer, application layer, unsolicited messages.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using CodeBaseUI.DeviceEditor;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    /// DNP3 Client Editor (Dnp3ClientDeviceEditor - 2C1B8BA3-F40A-4df6-A663-2E908978FB9A).
    /// </summary>
    [TypeGuid("{2c1b8ba3-f40a-4df6-a663-2e908978fb9a}")]
    public class ClientConnectedDeviceEditor : AbstractDeviceEditor
    {
        /// <summary>
        /// Create Editor Pages implementations.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // Each page creates its control inside its constructor, so an exception thrown there
            // stops the pages after it from being added.
            AddEditorPages(new ClientConnectedMappingPage(DeviceEditorFrame));
            AddEditorPages(new ClientConnectedDataLinkLayerPage(DeviceEditorFrame));
            AddEditorPages(new ClientConnectedApplicationLayerPage(DeviceEditorFrame));
            AddEditorPages(new ClientConnectedUnsolicitedMessagesPage(DeviceEditorFrame));
        }
    }
}
