#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// Editor page showing the F-parameters.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/_pbdp_f_profibusdp_configuration_editor.htm")]
    [AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/f_ProfibusDP_configuration.htm")]
    [AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/core_deviceeditorprofibusdp_editor_home.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceProfibusDP.Editor.chm::/core_deviceprofibusdp_editor_home.htm")]
    public class DPFParameterPage : UserControl, IDPEditorPage, IEditorPageAppearance3
    {
        #region Public Properties

        /// <summary>
        /// Gets the pages name.
        /// </summary>
        public string PageName
        { 
            [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "PELTELOR.ElreVia.DeviceEditorProfibus.Strings.#FParametersPage_Name")] 
            get { return Strings.FParametersPage_Name; }
        }

        /// <summary>
        /// Gets an icon to display for this page.
        /// </summary>
        public Icon Icon
        {
            // No icon is shown for this page.
            get { return null; }
        }

        /// <summary>
        /// Gets the primary control representing this page/part.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a constant link name used by the editor to identify the page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "DPFParameterPage"; }
        }

        /// <summary>
        /// Gets whether online mode is supported or not
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }
        
        /// <summary>
        /// Returns a list of controls which need to be disabled in online mode.
        /// </summary>
        public System.Collections.Generic.IList<Control> OnlineModeExcludeList
        {
            get 
            { 
                // A fresh empty list is returned on every call, so no control on this page is
                // excluded when the online mode is entered.
                return new System.Collections.Generic.List<Control>();
            }
        }

        /// <summary>
        /// Gets or sets whether this page is in online mode
        /// </summary>
        public bool IsOnline
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        internal DPFParameterPage(IConnectorEditor editor, IUsrPrmFactory factory)
        {
            InitializeComponent();
            // The helper and factory come from the same factory instance, so the page and its user
            // parameter control share one source.
            _helper = factory.Helper;
            this._userParameter.Factory = factory;
        }

        /// <summary>
        /// Reloads the page contents.
        /// </summary>
        public void Reload()
        {
            // Runs before the control reloads, so the page's own state is reset before the user
            // parameter data is read again.
            this.InitControls();
            this._userParameter.Reload();
        }

        /// <summary>
        /// Saves the page contents to the registered data model.
        /// </summary>
        public void Save(bool bCommit)
        {
            // EndEdit takes the opposite flag, so committing passes false and discarding passes
            // true.
            this._userParameter.EndEdit(!bCommit);
        }

        /// <summary>
        /// UpdateParameter is called when a parameter has been changed via the device model.
        /// </summary>
        /// <param name="parameter">The changed parameter.</param>
        /// <param name="dataelement">The modified object, mostly equal to parameter.Object.</param>
        /// <param name="path">path = parameter.GetObjectPath(null)</param>
        public void UpdateParameter(IParameter parameter, IDataElement dataelement, string[] path)
        {
            // Raised for the whole update so that any change events fired while the control
            // refreshes return early instead of being handled as user edits. It is cleared at the
            // end only on normal return. If Update throws, the flag stays set and later edits are
            // ignored.
            _bInInit = true;
            // A null or empty path means the whole parameter changed. Only a module's extended
            // parameter data triggers a refresh then.
            if (path == null || path.Length == 0)
            {
                if (parameter.Id == ModuleParams.ExtPrmData.Id)
                {
                    this._userParameter.Update();
                }
            }
            else if (path.Length >= 1)
            {
                // On a slave, only a change at the F-parameter component inside the user parameter
                // data of the slave parameter data refreshes the control. Changes to other
                // components are ignored.
                if (path.Length == 2 && parameter.Id == SlaveParams.SlavePrmData.Id && path[0]== SlavePrmDataComponents.userPrmData.Name
                    && path[1] == UsrPrmDataComponents.FParameter.Name)
                {
                    this._userParameter.Update();
                }
                else if (path.Length == 1 && parameter.Id == ModuleParams.ExtPrmData.Id
                    && path[0] == UsrPrmDataComponents.FParameter.Name)
                {
                    this._userParameter.Update();
                }
            }
            _bInInit = false;
        }

        #endregion

        #region Private Methods

        private void InitControls()
        {
            _bInInit = true;

            _bInInit = false;
        }

        private void OnTciClicked(object sender, EventArgs e)
        {
            // Assumes the global engine implements the core engine interface. The cast throws if
            // it does not.
            PELTELOR.ElreVia.Core.IMessageService msg = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).MessageService;
            msg.Information("The TCI-Tool of the device will be called here");
        }

        private void OnContentChanged(object sender, EventArgs e)
        {
            // Content changes raised while the page is initialising or updating are not treated as
            // edits.
            if (_bInInit) 
                return;
        }

        private void OnDefaults(object sender, EventArgs e)
        {
            if (_bInInit) 
                return;

            // Resetting to defaults goes through the same handling as a single parameter edit. It
            // runs only when the defaults did not come from an update in progress.
            this.OnAfterEdit(this._userParameter, new EventArgs());
        }

        private void OnAfterEdit(object sender, EventArgs e)
        {
            if (_bInInit) 
                return;
        }

        #endregion

        #region Private Fields

        private bool _bInInit;
        private UserParameterControl _userParameter;
        private DPEditorPageHelper _helper;
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DPFParameterPage));
            this._userParameter = new PELTELOR.ElreVia.DeviceEditorProfibus.UserParameterControl();
            this._labelUnqualifiedView = new System.Windows.Forms.Label();
            this._groupQualifiedWarning = new System.Windows.Forms.GroupBox();
            this._groupQualifiedWarning.SuspendLayout();
            this.SuspendLayout();
            // 
            // _userParameter
            // 
            resources.ApplyResources(this._userParameter, "_userParameter");
            this._userParameter.Name = "_userParameter";
            this._userParameter.AfterDefaults += new System.EventHandler(this.OnDefaults);
            this._userParameter.AfterParameterEdit += new System.EventHandler(this.OnAfterEdit);
            // 
            // _labelUnqualifiedView
            // 
            resources.ApplyResources(this._labelUnqualifiedView, "_labelUnqualifiedView");
            this._labelUnqualifiedView.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelUnqualifiedView.Name = "_labelUnqualifiedView";
            // 
            // _groupQualifiedWarning
            // 
            resources.ApplyResources(this._groupQualifiedWarning, "_groupQualifiedWarning");
            this._groupQualifiedWarning.Controls.Add(this._labelUnqualifiedView);
            this._groupQualifiedWarning.ForeColor = System.Drawing.Color.Red;
            this._groupQualifiedWarning.Name = "_groupQualifiedWarning";
            this._groupQualifiedWarning.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._groupQualifiedWarning);
            this.Controls.Add(this._userParameter);
            this.Name = "DPFParameterPage";
            this._groupQualifiedWarning.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private Label _labelUnqualifiedView;
        private GroupBox _groupQualifiedWarning;
    }
}
