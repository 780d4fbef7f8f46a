/*
 * Editor page for a Profibus DP slave: it lets the user set the address, the baud rate and the
 * maximum input and output lengths, and shows live device status while the PLC application is
 * online. Control bindings are built once when the page is constructed. register then loads a
 * fresh configuration model through the update handler and points the binding source at it, and
 * Reload and Save only forward to that handler. For non-modular stations, register also fills a
 * status model and starts a WatchpointMonitor whose events create or remove watchpoints and show
 * or hide the status panel. ExtNumericUpDown limits the length spinners to a list of allowed
 * sizes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util;
using UpdateHandler = PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util.UpdateHandler;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave.EditorPages
{
    [AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/_pbdp_edt_slavedevice_general.htm")]
    [AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/ProfibusDP_slavedevice_config.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceEditorProfibusSlave.Editor.chm::/DP_Slave_Device_Config.htm")]
    public class DPSlaveDeviceConfigPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Stays null for modular stations, because register only creates it on the non-modular
        /// path.
        /// </summary>
        private WatchpointMonitor watchpointMonitor;
        private UpdateHandler updateHandler;
        private IContainer components;
        private BindingSource dPSlaveDeviceConfigBindingSource;
        private NumericUpDown addressNumericUpDown;
        private ComboBox baudrateComboBox;
        private ErrorProvider errorProvider;
        private GroupBox SettingsGroupBox;
        private PictureBox profibusLogoPictureBox;
        private TextBox addressTextBox;
        private BindingSource dPSlaveDeviceStatusBindingSource;
        private TextBox telegramTextBox;
        private Panel statusPanel;
        private GroupBox groupBox1;
        private TextBox networkStateTextBox;
        private TextBox moduleStateTextBox;
        private TextBox baudrateTextBox;
        private TextBox softwareVersionTextBox;
        private ExtNumericUpDown maxOutputLenNumericUpDown;
        private ExtNumericUpDown maxInputLenNumericUpDown;
        private Label maxInputLenLabel;
        private Label maxOutputLenLabel;
        /// <summary>
        /// These initial instances give the bindings an object to point at before register swaps in
        /// the loaded model.
        /// </summary>
        private DPSlaveDeviceConfig configModel = new DPSlaveDeviceConfig();
        private DPSlaveDeviceStatus statusModel = new DPSlaveDeviceStatus();

        /// <summary>
        /// InitializeComponent must run first, because CreateBinding attaches bindings to controls
        /// and the binding source that it creates.
        /// </summary>
        public DPSlaveDeviceConfigPage()
        {
            InitializeComponent();
            CreateBinding();
        }

        public void register(IConnectorEditor editor)
        {
            // The status panel stays hidden until the monitor's start event shows it, so status
            // values are not shown while offline.
            statusPanel.Visible = false;
            IConnector con = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            ((ISupportInitialize)dPSlaveDeviceConfigBindingSource).BeginInit();

            // A new model replaces the one set up in the constructor. The bindings follow it only
            // because they target the binding source, whose DataSource is reassigned below.
            configModel = new DPSlaveDeviceConfig();
            updateHandler = new UpdateHandler(editor, configModel);
            // The model is loaded through the handler before ModularStation, InputSizes and the
            // current lengths are read from it below.
            updateHandler.Reload();

            // Modular stations get no length spinners and, further down, no status reading or
            // watchpoint monitoring.
            if (configModel.ModularStation)
            {
                maxInputLenNumericUpDown.Visible = false;
                maxOutputLenNumericUpDown.Visible = false;
                maxInputLenLabel.Visible = false;
                maxOutputLenLabel.Visible = false;
            }
            else
            {
                // Increment only takes effect when RestrictValues receives an empty or null size
                // list; otherwise the up and down buttons step through the list instead.
                maxInputLenNumericUpDown.Increment = 2;
                maxOutputLenNumericUpDown.Increment = 2;
                maxInputLenNumericUpDown.RestrictValues(configModel.InputSizes, configModel.MaxInputLen);
                maxOutputLenNumericUpDown.RestrictValues(configModel.OutputSizes, configModel.MaxOutputLen);
            }
            // Reassigning the source inside BeginInit/EndInit makes every binding from
            // CreateBinding re-read the new model's values.
            dPSlaveDeviceConfigBindingSource.DataSource = configModel;

            ((ISupportInitialize)dPSlaveDeviceConfigBindingSource).EndInit();

            if (!configModel.ModularStation)
            {
                ((ISupportInitialize)this.dPSlaveDeviceStatusBindingSource).BeginInit();

                // The status model is filled from the connector before being bound, so the
                // read-only boxes show its values at once.
                statusModel.LoadData(con);
                this.dPSlaveDeviceStatusBindingSource.DataSource = statusModel;

                ((ISupportInitialize)this.dPSlaveDeviceStatusBindingSource).EndInit();

                IDeviceObject dev = con.GetDeviceObject();
                watchpointMonitor = new WatchpointMonitor(dev.MetaObject.ProjectHandle, dev.MetaObject.ObjectGuid);
                // Watchpoints are created before the panel is shown and, in the stop handler,
                // removed after it is hidden.
                watchpointMonitor.StartMonitoring += (object sender, EventArgs e) =>
                {
                    statusModel.CreateWatchpoints(con);
                    statusPanel.Visible = true;
                };
                watchpointMonitor.StopMonitoring += (object sender, EventArgs e) =>
                {
                    statusPanel.Visible = false;
                    statusModel.RemoveWatchpoints();
                };
                // Start may raise StartMonitoring straight away if the PLC application is already
                // logged in, so both handlers must be attached first.
                watchpointMonitor.Start();
            }
        }

        /// <summary>
        /// The bindings target the binding source and not the model itself, which is what lets
        /// register retarget them. Each binding uses OnPropertyChanged, so the model is updated on
        /// every control change rather than on validation.
        /// </summary>
        private void CreateBinding()
        {
            ((ISupportInitialize)dPSlaveDeviceConfigBindingSource).BeginInit();
            bool b_needed = true;
            this.addressNumericUpDown.DataBindings.Add(new Binding("Value", this.dPSlaveDeviceConfigBindingSource, "Address", b_needed, DataSourceUpdateMode.OnPropertyChanged));
            this.maxInputLenNumericUpDown.DataBindings.Add(new Binding("Value", this.dPSlaveDeviceConfigBindingSource, "MaxInputLen", b_needed, DataSourceUpdateMode.OnPropertyChanged));
            this.maxOutputLenNumericUpDown.DataBindings.Add(new Binding("Value", this.dPSlaveDeviceConfigBindingSource, "MaxOutputLen", b_needed, DataSourceUpdateMode.OnPropertyChanged));
            // The list binding and the Display/Value members are added before the SelectedValue
            // binding, so the chosen Baudrate can be matched against entries whose Value member is
            // already known.
            baudrateComboBox.DataBindings.Add(new Binding("DataSource", this.dPSlaveDeviceConfigBindingSource, "SupportedBaudrates", true, DataSourceUpdateMode.OnPropertyChanged));
            baudrateComboBox.DisplayMember = "VisibleName";
            baudrateComboBox.ValueMember = "Value";
            baudrateComboBox.DataBindings.Add(new Binding("SelectedValue", this.dPSlaveDeviceConfigBindingSource, "Baudrate", true, DataSourceUpdateMode.OnPropertyChanged));
            dPSlaveDeviceConfigBindingSource.DataSource = configModel;
            ((ISupportInitialize)dPSlaveDeviceConfigBindingSource).EndInit();
        }

        /// <summary>
        /// Assumes register has run, since updateHandler is dereferenced without a null check. The
        /// monitor is stopped only on the path where register created it.
        /// </summary>
        public void unregister()
        {
            updateHandler.Dispose();

            if (!configModel.ModularStation)
            {
                if (watchpointMonitor != null)
                    watchpointMonitor.Stop();
            }
        }

        public void Reload()
        {
            updateHandler.Reload();
        }

        public void Save(bool bCommit)
        {
            updateHandler.Save(bCommit);
        }

        #region IEditorPage Members

        public string PageName
        {
            get { return Res.DPSlaveConfigPageName; }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get { return "DPSlaveDeviceConfigPage"; }
        }

        #endregion

        /// <summary>
        /// Frees the container, which holds the error provider and both binding sources. The update
        /// handler and the watchpoint monitor are released by unregister, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from the resources. The status text boxes are bound read-only to the
        /// status binding source, which is typed to DPSlaveDeviceStatus until register supplies an
        /// instance.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Label addressLabel;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DPSlaveDeviceConfigPage));
            this.maxInputLenLabel = new Label();
            this.maxOutputLenLabel = new Label();
            this.addressNumericUpDown = new NumericUpDown();
            this.baudrateComboBox = new ComboBox();
            this.errorProvider = new ErrorProvider(this.components);
            this.dPSlaveDeviceConfigBindingSource = new BindingSource(this.components);
            this.SettingsGroupBox = new GroupBox();
            this.maxInputLenNumericUpDown = new ExtNumericUpDown();
            this.maxOutputLenNumericUpDown = new ExtNumericUpDown();
            this.profibusLogoPictureBox = new PictureBox();
            this.addressTextBox = new TextBox();
            this.dPSlaveDeviceStatusBindingSource = new BindingSource(this.components);
            this.telegramTextBox = new TextBox();
            this.statusPanel = new Panel();
            this.groupBox1 = new GroupBox();
            this.softwareVersionTextBox = new TextBox();
            this.networkStateTextBox = new TextBox();
            this.moduleStateTextBox = new TextBox();
            this.baudrateTextBox = new TextBox();
            addressLabel = new Label();
            Label baudrateLabel = new Label();
            Label addressLabel1 = new Label();
            Label baudrateLabel1 = new Label();
            Label moduleStatusLabel = new Label();
            Label networkStatusLabel = new Label();
            Label telegramLabel = new Label();
            Label softwareVersionLabel = new Label();
            ((ISupportInitialize)this.addressNumericUpDown).BeginInit();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            ((ISupportInitialize)this.dPSlaveDeviceConfigBindingSource).BeginInit();
            this.SettingsGroupBox.SuspendLayout();
            ((ISupportInitialize)this.maxInputLenNumericUpDown).BeginInit();
            ((ISupportInitialize)this.maxOutputLenNumericUpDown).BeginInit();
            ((ISupportInitialize)this.profibusLogoPictureBox).BeginInit();
            ((ISupportInitialize)this.dPSlaveDeviceStatusBindingSource).BeginInit();
            this.statusPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // addressLabel
            // 
            resources.ApplyResources(addressLabel, "addressLabel");
            addressLabel.Name = "addressLabel";
            // 
            // baudrateLabel
            // 
            resources.ApplyResources(baudrateLabel, "baudrateLabel");
            baudrateLabel.Name = "baudrateLabel";
            // 
            // maxInputLenLabel
            // 
            resources.ApplyResources(this.maxInputLenLabel, "maxInputLenLabel");
            this.maxInputLenLabel.Name = "maxInputLenLabel";
            // 
            // maxOutputLenLabel
            // 
            resources.ApplyResources(this.maxOutputLenLabel, "maxOutputLenLabel");
            this.maxOutputLenLabel.Name = "maxOutputLenLabel";
            // 
            // addressLabel1
            // 
            resources.ApplyResources(addressLabel1, "addressLabel1");
            addressLabel1.Name = "addressLabel1";
            // 
            // baudrateLabel1
            // 
            resources.ApplyResources(baudrateLabel1, "baudrateLabel1");
            baudrateLabel1.Name = "baudrateLabel1";
            // 
            // moduleStatusLabel
            // 
            resources.ApplyResources(moduleStatusLabel, "moduleStatusLabel");
            moduleStatusLabel.Name = "moduleStatusLabel";
            // 
            // networkStatusLabel
            // 
            resources.ApplyResources(networkStatusLabel, "networkStatusLabel");
            networkStatusLabel.Name = "networkStatusLabel";
            // 
            // telegramLabel
            // 
            resources.ApplyResources(telegramLabel, "telegramLabel");
            telegramLabel.Name = "telegramLabel";
            // 
            // softwareVersionLabel
            // 
            resources.ApplyResources(softwareVersionLabel, "softwareVersionLabel");
            softwareVersionLabel.Name = "softwareVersionLabel";
            // 
            // addressNumericUpDown
            // 
            resources.ApplyResources(this.addressNumericUpDown, "addressNumericUpDown");
            this.addressNumericUpDown.Maximum = new decimal(new int[] { 126, 0, 0, 0 });
            this.addressNumericUpDown.Name = "addressNumericUpDown";
            // 
            // baudrateComboBox
            // 
            this.baudrateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.baudrateComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.baudrateComboBox, "baudrateComboBox");
            this.baudrateComboBox.Name = "baudrateComboBox";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this.dPSlaveDeviceConfigBindingSource;
            // 
            // dPSlaveDeviceConfigBindingSource
            // 
            this.dPSlaveDeviceConfigBindingSource.DataSource = typeof(DPSlaveDeviceConfig);
            // 
            // SettingsGroupBox
            // 
            this.SettingsGroupBox.Controls.Add(this.maxInputLenNumericUpDown);
            this.SettingsGroupBox.Controls.Add(this.maxOutputLenNumericUpDown);
            this.SettingsGroupBox.Controls.Add(addressLabel);
            this.SettingsGroupBox.Controls.Add(this.addressNumericUpDown);
            this.SettingsGroupBox.Controls.Add(baudrateLabel);
            this.SettingsGroupBox.Controls.Add(this.baudrateComboBox);
            this.SettingsGroupBox.Controls.Add(this.maxInputLenLabel);
            this.SettingsGroupBox.Controls.Add(this.maxOutputLenLabel);
            resources.ApplyResources(this.SettingsGroupBox, "SettingsGroupBox");
            this.SettingsGroupBox.Name = "SettingsGroupBox";
            this.SettingsGroupBox.TabStop = false;
            // 
            // maxInputLenNumericUpDown
            // 
            resources.ApplyResources(this.maxInputLenNumericUpDown, "maxInputLenNumericUpDown");
            this.maxInputLenNumericUpDown.Name = "maxInputLenNumericUpDown";
            // 
            // maxOutputLenNumericUpDown
            // 
            resources.ApplyResources(this.maxOutputLenNumericUpDown, "maxOutputLenNumericUpDown");
            this.maxOutputLenNumericUpDown.Maximum = new decimal(new int[] { 128, 0, 0, 0 });
            this.maxOutputLenNumericUpDown.Name = "maxOutputLenNumericUpDown";
            this.maxOutputLenNumericUpDown.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // profibusLogoPictureBox
            // 
            resources.ApplyResources(this.profibusLogoPictureBox, "profibusLogoPictureBox");
            this.profibusLogoPictureBox.Image = Res.profibusLogo;
            this.profibusLogoPictureBox.Name = "profibusLogoPictureBox";
            this.profibusLogoPictureBox.TabStop = false;
            // 
            // addressTextBox
            // 
            this.addressTextBox.DataBindings.Add(new Binding("Text", this.dPSlaveDeviceStatusBindingSource, "Address", true));
            resources.ApplyResources(this.addressTextBox, "addressTextBox");
            this.addressTextBox.Name = "addressTextBox";
            this.addressTextBox.ReadOnly = true;
            // 
            // dPSlaveDeviceStatusBindingSource
            // 
            this.dPSlaveDeviceStatusBindingSource.DataSource = typeof(DPSlaveDeviceStatus);
            // 
            // telegramTextBox
            // 
            this.telegramTextBox.DataBindings.Add(new Binding("Text", this.dPSlaveDeviceStatusBindingSource, "Telegram", true));
            resources.ApplyResources(this.telegramTextBox, "telegramTextBox");
            this.telegramTextBox.Name = "telegramTextBox";
            this.telegramTextBox.ReadOnly = true;
            // 
            // statusPanel
            // 
            this.statusPanel.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.statusPanel, "statusPanel");
            this.statusPanel.Name = "statusPanel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(softwareVersionLabel);
            this.groupBox1.Controls.Add(this.softwareVersionTextBox);
            this.groupBox1.Controls.Add(this.networkStateTextBox);
            this.groupBox1.Controls.Add(this.moduleStateTextBox);
            this.groupBox1.Controls.Add(this.baudrateTextBox);
            this.groupBox1.Controls.Add(addressLabel1);
            this.groupBox1.Controls.Add(this.telegramTextBox);
            this.groupBox1.Controls.Add(this.addressTextBox);
            this.groupBox1.Controls.Add(telegramLabel);
            this.groupBox1.Controls.Add(baudrateLabel1);
            this.groupBox1.Controls.Add(networkStatusLabel);
            this.groupBox1.Controls.Add(moduleStatusLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // softwareVersionTextBox
            // 
            this.softwareVersionTextBox.DataBindings.Add(new Binding("Text", this.dPSlaveDeviceStatusBindingSource, "SoftwareVersion", true));
            resources.ApplyResources(this.softwareVersionTextBox, "softwareVersionTextBox");
            this.softwareVersionTextBox.Name = "softwareVersionTextBox";
            this.softwareVersionTextBox.ReadOnly = true;
            // 
            // networkStateTextBox
            // 
            this.networkStateTextBox.DataBindings.Add(new Binding("Text", this.dPSlaveDeviceStatusBindingSource, "NetworkStatus", true));
            resources.ApplyResources(this.networkStateTextBox, "networkStateTextBox");
            this.networkStateTextBox.Name = "networkStateTextBox";
            this.networkStateTextBox.ReadOnly = true;
            // 
            // moduleStateTextBox
            // 
            this.moduleStateTextBox.DataBindings.Add(new Binding("Text", this.dPSlaveDeviceStatusBindingSource, "ModuleStatus", true));
            resources.ApplyResources(this.moduleStateTextBox, "moduleStateTextBox");
            this.moduleStateTextBox.Name = "moduleStateTextBox";
            this.moduleStateTextBox.ReadOnly = true;
            // 
            // baudrateTextBox
            // 
            this.baudrateTextBox.DataBindings.Add(new Binding("Text", this.dPSlaveDeviceStatusBindingSource, "Baudrate", true));
            resources.ApplyResources(this.baudrateTextBox, "baudrateTextBox");
            this.baudrateTextBox.Name = "baudrateTextBox";
            this.baudrateTextBox.ReadOnly = true;
            // 
            // DPSlaveDeviceConfigPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.statusPanel);
            this.Controls.Add(this.profibusLogoPictureBox);
            this.Controls.Add(this.SettingsGroupBox);
            this.Name = "DPSlaveDeviceConfigPage";
            ((ISupportInitialize)this.addressNumericUpDown).EndInit();
            ((ISupportInitialize)this.errorProvider).EndInit();
            ((ISupportInitialize)this.dPSlaveDeviceConfigBindingSource).EndInit();
            this.SettingsGroupBox.ResumeLayout(false);
            this.SettingsGroupBox.PerformLayout();
            ((ISupportInitialize)this.maxInputLenNumericUpDown).EndInit();
            ((ISupportInitialize)this.maxOutputLenNumericUpDown).EndInit();
            ((ISupportInitialize)this.profibusLogoPictureBox).EndInit();
            ((ISupportInitialize)this.dPSlaveDeviceStatusBindingSource).EndInit();
            this.statusPanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Spinner that, once given a non-empty list of allowed values, accepts only those values and
    /// steps through them in list order. index holds the position of the current value in that
    /// list.
    /// </summary>
    internal class ExtNumericUpDown : NumericUpDown
    {
        private ushort[] range;
        private int index;

        public ExtNumericUpDown()
        {
            this.ValueChanged += new EventHandler((object sender, EventArgs e) =>
            {
                // A typed-in value that is not in the list is replaced by the last valid entry.
                // That assignment raises ValueChanged again, and the check then passes.
                if (!CheckValid(this.Value))
                {
                    this.Value = range[index];
                }
                else if (RangeCheck)
                {
                    index = FindIndex((ushort)this.Value);
                }
            });
        }

        /// <summary>
        /// The current value is mapped to a list position. Maximum and Minimum are then widened to
        /// cover every list entry, never narrowed, so setting Value from the list cannot go out of
        /// range. Example: list {2,4,8}, Minimum 0, Maximum 128 leaves the bounds unchanged and,
        /// for a current value of 4, sets index 1 and Value 4.
        /// </summary>
        public void RestrictValues(ushort[] range, ushort currentValue)
        {
            this.range = range;
            index = 0;
            if (RangeCheck)
            {
                index = FindIndex(currentValue);

                ushort MaxValue = (ushort)this.Maximum;
                foreach(ushort val in range)
                {
                    if (val> MaxValue)
                        MaxValue = val;
                }
                ushort MinValue = (ushort)this.Minimum;
                foreach (ushort val in range)
                {
                    if (val < MinValue)
                        MinValue = val;
                }
                this.Maximum = MaxValue;
                this.Minimum = MinValue;
                this.Value =(decimal)range[index];
            }
        }

        /// <summary>
        /// Returns the position of an exact match if there is one. Otherwise it returns the first
        /// entry smaller than the value, or else the last position. Example: list {8,4,2} and value
        /// 5 gives no match; 5-8 is negative and 5-4 is positive, so the result is 1.
        /// </summary>
        private int FindIndex(ushort currentValue)
        {
            int j = 0;
            foreach (ushort val in range)
            {
                if (val == currentValue)
                    return j;
                j++;
            }
            j = 0;
            foreach (ushort val in range)
            {
                if ((currentValue - val) > 0)
                    return j;
                j++;
            }
            return (range.Length-1);
        }

        private bool CheckValid(decimal value)
        {
            if (RangeCheck)
            {
                // Values outside the ushort range are rejected before the cast, so the cast cannot
                // wrap.
                if ((value >= 0) && (value <= ushort.MaxValue))
                {
                    ushort newVal = (ushort)value;
                    foreach (ushort val in range)
                    {
                        if (val == newVal)
                            return true;
                    }
                }
                return false;
            }
            else
                return true;
        }

        private bool RangeCheck { get { return (((range != null)) && (range.Length > 0)); } }

        /// <summary>
        /// Moves one list position up and stops at the last entry. Example: list {2,4,8} at index 1
        /// goes to 8, and a further press changes nothing.
        /// </summary>
        public override void UpButton()
        {
            if (RangeCheck)
            {
                if (index < (range.Length - 1))
                {
                    index++;
                    Value = range[index];
                }
            }
            else
                base.UpButton();
        }

        /// <summary>
        /// The mirror of UpButton: it moves one position down and stops at index 0.
        /// </summary>
        public override void DownButton()
        {
            if (RangeCheck)
            {
                if (index > 0)
                {
                    index--;
                    Value = range[index];
                }
            }
            else
                base.DownButton();
        }

    }
}
