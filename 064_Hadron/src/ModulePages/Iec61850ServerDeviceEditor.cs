/*
 * Builds the pages of the IEC 61850 server editor. The mapping page always comes first.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.DeviceEditor;
using Evsatro.Utilities;

namespace Hadron.ModulePages
{
    [TypeGuid("{dcaab1ef-cfd2-43e1-a214-719bdc85dc9d}")]
    public class Iec61850ServerDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            this.AddEditorPages(new Iec61850ServerMappingPage(this.DeviceEditorFrame));

            // The option is read each time pages are created. When it is off, the mapping page is
            // the editor's only page.
            if (ConfigurationOptions.ShowPageIec61850ServerAdvancedSettings.Value)
            {
                this.AddEditorPages(new Iec61850ServerAdvancedSettingsPage(this.DeviceEditorFrame));
            }
        }
    }
}
