/*
 * Shows a sector's application layer settings on a device editor page and binds them to device
 * parameters. The constructor creates a device adapter for SectorSettingsBinding and a
 * FormParameterLoader over it, then ties each control and its label to a parameter name. Reload,
 * Save and position selection simply forward to that loader, which receives the page's
 * ErrorProvider.
 */
namespace Iec104.Client.ModulePages
{
    using System.Windows.Forms;

    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;

    using CodeBaseUI.Loader;

    public partial class SectorApplicationLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        private FormParameterLoader _loader;

        public SectorApplicationLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.InitializeComponent();

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(typeof(Iec104.Client.Bindings.SectorSettingsBinding));

            // The application layer parameters of SectorSettingsBinding are bound in group 1; the
            // data link layer page loads group 0.
            this._loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, this.errorProvider, 1);

            this._loader.LoadControl("GeneralInterrogationPeriod", this.generalInterrogationPeriodControl, this.generalInterrogationPeriodLabel);
            this._loader.LoadControl("CounterInterrogationPeriod", this.counterInterrogationPeriodControl, this.counterInterrogationPeriodLabel);
            this._loader.LoadControl("CommandResponseTimeOut", this.commandResponseTimeOutControl, this.commandResponseTimeOutLabel);
            this._loader.LoadControl("EnableCommunicationLossEvents", this.enableCommunicationLossEventsControl, this.enableCommunicationLossEventsLabel);
        }

        public void Reload()
        {
            this._loader.Reload();
        }

        public void Save()
        {
            this._loader.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            // The length argument is ignored; only the start position decides whether this page
            // can select it.
            return this._loader.CanSelect(position);
        }

        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        // Methods from IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; help for this page comes from the URL below.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // The path names a topic inside a compiled help file, in the form
            // file.chm::/topic.htm.
            return "Veltebex.Hadron.Iec104.Client.chm::/Sector_Application_Layer.htm";
        }
    }
}
