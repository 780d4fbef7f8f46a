/*
 * Shows a form with a single inactivity-timeout field and binds it to the device model. A
 * FormParameterLoader, built from a device adapter for the advanced-settings binding and the
 * editor, links the model parameter to the numeric field and its label, and reports errors through
 * the form's error provider. Reload and Save pass straight through to that loader.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DeviceBinding;
using static Hadron.AP;
using CodeBaseUI.Loader;
using CodeBus;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using UtilityUI.Controls;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Edit control for IEC 61850 Server parameters.
    /// </summary>
    public class Iec61850ServerAdvancedSettingsControl : UserControl
    {
        /// <summary>
        /// Created once in the constructor; Reload and Save both depend on it, so neither may run
        /// before construction finishes.
        /// </summary>
        private FormParameterLoader _loader;
        /// <summary>
        /// Owns the error provider, which is created with this container, so disposing it releases
        /// the error provider too.
        /// </summary>
        private IContainer components;
        private ErrorProvider errorProvider;
        private GroupBox advancedSettingsGroup;
        private TableLayoutPanel advancedSettingsLayout;
        private Label timeoutInactivityLabel;
        private NumericUpDownExtended timeoutInactivityNud;
        private TableLayoutPanel mainLayout;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerAdvancedSettingsControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame instance.</param>
        public Iec61850ServerAdvancedSettingsControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first: the loader and LoadControl receive errorProvider,
            // timeoutInactivityNud and timeoutInactivityLabel, which stay null until the designer
            // code creates them.
            this.InitializeComponent();

            // Get device adapter.
            IDeviceAdapter deviceAdapter = Deps.DeviceAdapterFactory.Create(typeof(Hadron.Bindings.Iec61850ServerAdvancedSettingsBinding));

            // Get editor for getting resources.
            IEditor editor = deviceEditorFrame.Editor;

            // Initialze loader.
            this._loader = new FormParameterLoader(deviceAdapter, editor, this.errorProvider);

            // Timeout Inactivity
            _loader.LoadControl("TimeoutInactivity",
                                this.timeoutInactivityNud,
                                this.timeoutInactivityLabel);
        }

        /// <summary>
        /// Reloads the control from the model.
        /// </summary>
        public void Reload()
        {
            // Overwrites whatever the numeric field shows with the current model value.
            this._loader.Reload();
        }

        /// <summary>
        /// Saves the control to the model.
        /// </summary>
        public void Save()
        {
            // Writes the field's value back into the model.
            this._loader.Save();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal, not from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Iec61850ServerAdvancedSettingsControl));
            this.errorProvider = new ErrorProvider(this.components);
            this.advancedSettingsGroup = new GroupBox();
            this.advancedSettingsLayout = new TableLayoutPanel();
            this.timeoutInactivityLabel = new Label();
            this.timeoutInactivityNud = new NumericUpDownExtended();
            this.mainLayout = new TableLayoutPanel();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.advancedSettingsGroup.SuspendLayout();
            this.advancedSettingsLayout.SuspendLayout();
            ((ISupportInitialize)(this.timeoutInactivityNud)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // advancedSettingsGroup
            // 
            resources.ApplyResources(this.advancedSettingsGroup, "advancedSettingsGroup");
            this.advancedSettingsGroup.Controls.Add(this.advancedSettingsLayout);
            this.advancedSettingsGroup.Name = "advancedSettingsGroup";
            this.advancedSettingsGroup.TabStop = false;
            // 
            // advancedSettingsLayout
            // 
            resources.ApplyResources(this.advancedSettingsLayout, "advancedSettingsLayout");
            this.advancedSettingsLayout.Controls.Add(this.timeoutInactivityLabel, 0, 0);
            this.advancedSettingsLayout.Controls.Add(this.timeoutInactivityNud, 1, 0);
            this.advancedSettingsLayout.Name = "advancedSettingsLayout";
            // 
            // timeoutInactivityLabel
            // 
            resources.ApplyResources(this.timeoutInactivityLabel, "timeoutInactivityLabel");
            this.timeoutInactivityLabel.Name = "timeoutInactivityLabel";
            // 
            // timeoutInactivityNud
            // 
            resources.ApplyResources(this.timeoutInactivityNud, "timeoutInactivityNud");
            this.timeoutInactivityNud.Name = "timeoutInactivityNud";
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.advancedSettingsGroup, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // Iec61850ServerAdvancedSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "Iec61850ServerAdvancedSettingsControl";
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.advancedSettingsGroup.ResumeLayout(false);
            this.advancedSettingsGroup.PerformLayout();
            this.advancedSettingsLayout.ResumeLayout(false);
            this.advancedSettingsLayout.PerformLayout();
            ((ISupportInitialize)(this.timeoutInactivityNud)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
