/*
 * Binds the sector's common ASDU address to a single numeric input. A device adapter for the
 * sector settings binding feeds a FormParameterLoader, which links that parameter to the input and
 * its label and shows problems through the form's error provider. Reload, Save and the position
 * calls all go straight to that loader.
 */
namespace Iec104.Client.ModulePages
{
    using System.Windows.Forms;

    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;

    using CodeBaseUI.Loader;

    public partial class SectorDataLinkLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        private FormParameterLoader _loader;

        public SectorDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.InitializeComponent();

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(typeof(Iec104.Client.Bindings.SectorSettingsBinding));

            // Unlike the controlled-station form, this loader receives a trailing 0, passed
            // exactly as written.
            this._loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, this.errorProvider, 0);

            // The string names the parameter that the loader binds to this input and label.
            this._loader.LoadControl("CommonAddressASDU", this.commonAddressASDUControl, this.commonAddressASDULabel);
        }

        public void Reload()
        {
            this._loader.Reload();
        }

        public void Save()
        {
            this._loader.Save();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // The position alone decides the answer; the length is ignored.
            return this._loader.CanSelect(position);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        // Methods from IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // A fixed help-file path pointing at the sector link-layer topic.
            return "Veltebex.Hadron.Iec104.Client.chm::/Sector_Data_Link_Layer.htm";
        }
    }
}
