/*
 * A device editor with a single page, a status page for a safety CPU. When the editor framework
 * calls CreatePages, this editor builds that page on its own frame and registers it.
 */
namespace SafetySupport.ModulePages
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Components;
    using CodeBaseUI.DeviceEditor;

    /// <summary>
    /// Implements <see cref="AbstractDeviceEditor" />
    /// </summary>
    [TypeGuid("{c2c90ff8-98bd-44a8-8333-0a3ce0f321d2}")]
    public class SafetyCpuDeviceEditor : AbstractDeviceEditor
    {
        #region AbstractDeviceEditor overrides

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // The page is built against this editor's DeviceEditorFrame and passed straight to
            // AddEditorPages, with no local reference kept.
            this.AddEditorPages(new SafetyCpuStatusPage(this.DeviceEditorFrame));
        }

        #endregion
    }
}
