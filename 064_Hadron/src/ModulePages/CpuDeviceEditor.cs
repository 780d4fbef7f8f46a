/*
 * Builds the editor pages for a CPU device. Five pages are always added, in a fixed order. An
 * events routing page is appended last, and only when the shared matcher accepts the device's
 * identification.
 */
using System.Diagnostics.CodeAnalysis;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.DeviceEditor;

namespace Hadron.ModulePages
{
    [TypeGuid("{A5D133E6-61DF-4ba3-B4D4-B259B976BA2B}")]
    public class CpuDeviceEditor : AbstractDeviceEditor
    {
        /// <summary>
        /// One matcher instance is held statically, so every editor instance checks identifications
        /// through the same object.
        /// </summary>
        private static readonly CpuEventsRoutingMatch EventRoutingMatch = new CpuEventsRoutingMatch();

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            this.AddEditorPages(new CpuParametersPage(this.DeviceEditorFrame));
            this.AddEditorPages(new CpuSynchronismPage(this.DeviceEditorFrame));
            this.AddEditorPages(new CpuAlarmsPage(this.DeviceEditorFrame));
            this.AddEditorPages(new CpuEngineeringPage(this.DeviceEditorFrame));
            this.AddEditorPages(new CpuEventsGroupingPage(this.DeviceEditorFrame));

            IDeviceIdentification identification = this.DeviceEditorFrame.GetDeviceObject(false).DeviceIdentification;
            // When the match fails, the editor keeps just the five pages above and has no routing
            // page.
            if (EventRoutingMatch.IsMatch(identification))
            {
                this.AddEditorPages(new CpuEventsRoutingPage(this.DeviceEditorFrame));
            }
        }
    }
}
