/*
 * Windows Forms page for a DP slave's station address, ident number, minimum TSDR, watchdog and
 * lock settings, and user parameters, all backed by one SlaveConfigModel. register must run before
 * Reload, Save or any edit, because it creates the model and the UpdateHandler that loads it from
 * the connector and saves it back. Control event handlers write edits into the model. The model's
 * PropertyChanged then redraws the controls through ApplyModel and refreshes the user parameter
 * control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorProfibus.Groups;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	[AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/_pbdp_edt_slave_general.htm")]
	[AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/ProfibusDP_slave_parameter.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceProfibusDP.Editor.chm::/DP_Parameters_of_a_DP_Slave.htm")]
	class DPSlaveParametersPage : UserControl, IDPEditorPage
	{
		private System.Windows.Forms.GroupBox _identificationGroup;
		private System.Windows.Forms.NumericUpDown _stationAddress;
		private System.Windows.Forms.Label _StationAddressLabel;
		private System.Windows.Forms.Label _identNumberLabel;
		private System.Windows.Forms.TextBox _identNumber;
		private System.Windows.Forms.GroupBox _parameterGroup;
		private NumericUpDown _tsdr;
		private Label _tsdrLabel;
		private Label _lockLabel;
		private GroupBox _watchdogGroup;
		private CheckBox _wdControl;
		private Label _wdTimeLabel;
		private System.ComponentModel.Container components = null;
		private ComboBox _lock;
		private UserParameterControl _userParameter;
		private Button _btGroups;

		private PictureBox pictureBox1;

		private DPEditorPageHelper _helper =null;
		private SlaveConfigModel configModel = null;
		private WatchdogUpDown _wdTime;
		private UpdateHandler updateHandler = null;
		private bool _IsOnline;
		IConnectorEditor editor;

		/// <summary>
		/// Controls are built and the lock entries filled here, but the page has no model or
		/// handler until register is called.
		/// </summary>
		public DPSlaveParametersPage()
		{
			InitializeComponent();
			InitControls();
		}

		public string PageIdentifier
		{
			get
			{
				return "DPSlaveParametersPage";
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The user parameter control is left out of the generic online-mode handling; the IsOnline
		/// setter enables and disables it instead.
		/// </summary>
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new List<Control>(new Control[] {
					_userParameter,
				});
			}
		}

		public bool IsOnline
		{
			get
			{
				return _IsOnline;
			}

			// Going online disables editing in the user parameter control, and going offline
			// enables it again.
			set
			{
				_IsOnline = value;
				_userParameter.EnableControl(!_IsOnline);
			}
		}

		/// <summary>
		/// Creates a new model and update handler. The same model is handed to the watchdog control
		/// and the user parameter control, so all of them read and write the same values.
		/// </summary>
		internal void register(IConnectorEditor editor, IUsrPrmFactory factory)
		{
			this.configModel = new SlaveConfigModel();
			this.updateHandler = new UpdateHandler(editor, this.configModel);

			this._wdTime.SlaveModel = configModel;
			this.editor = editor;
			this._helper = factory.Helper;
			this._userParameter.Factory = factory;
			this._userParameter.UsrPrmContainer = this.configModel;
			// Any model property change redraws every control from the model. Errors are shown in
			// a message instead of being thrown back into the control that made the change.
			this.configModel.PropertyChanged += delegate(object c, PropertyChangedEventArgs e) {
				try {
					ApplyModel();
					this._userParameter.RefreshDisplay(this.configModel);
				} catch (Exception ex) {
					APEnvironment.Engine.MessageService.Error("Unexpected Error:\n" + ex.Message);
				}
			};
		}

		/// <summary>
		/// Disposes the update handler created in register.
		/// </summary>
		public void unregister(IConnectorEditor editor)
		{
			this.updateHandler.Dispose();
		}

		public string PageName
		{
			get
			{
				return Strings.DPParametersPage_Name;
			}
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
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The model is loaded with its events off, so loading does not call ApplyModel once per
		/// property. The controls are then written once and the user parameters reloaded.
		/// </summary>
		public void Reload()
		{
			this.configModel.EnableEvents = false;
			this.updateHandler.Reload();
			this.configModel.EnableEvents = true;
			ApplyModel();
			this._userParameter.Reload();
		}

		public void Save(bool bCommit)
		{
			this.updateHandler.Save(bCommit);
			// After saving, fetches the connector for modification and marks its device object
			// initialized if it is not already.
			var connector = this.updateHandler.GetConnector(true);
			if (connector.GetDeviceObject() != null) {
				IMetaObject metaObj = connector.GetDeviceObject().MetaObject;
				if (!DeviceInitStatus.CheckInitialized(metaObj))
					DeviceInitStatus.MarkInitialized(metaObj);
			}
			// Passes true when the save is not committed.
			this._userParameter.EndEdit(!bCommit);
		}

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

		#region Windows Form Designer generated code

		/// <summary>
		/// The item order matters. The selected index is a two-bit value that ApplyModel and
		/// _lock_SelectedIndexChanged map to status bits 0x40 (index bit 0) and 0x80 (index bit 1).
		/// </summary>
		void InitControls()
		{

			this._lock.Items.Clear();
			this._lock.Items.Add(Strings.DPSlave_TSDRUnlock);
			this._lock.Items.Add(Strings.DPSlave_WillBeUnlocked);
			this._lock.Items.Add(Strings.DPSlave_Lock);
			this._lock.Items.Add(Strings.DPSlave_Unlock);
		}

		void ApplyModel()
		{
			// Writing the controls fires their change handlers, which write the model back.
			// Turning model events off here keeps those writes from calling ApplyModel again.
			this.configModel.EnableEvents = false;
			this._stationAddress.Value = this.configModel.StationAddress;
			this._identNumber.Text = this.configModel.IdentNumber;
			this._tsdr.Value = this.configModel.MinTsdr;
			this._wdTime.DisplayModelValues();
			int status = this.configModel.StationStatus;
			this._wdControl.Checked = (status & 0x08) == 0x08;
			// Example: status 0xC8 has 0x08 set, so the watchdog box is checked; 0x40 adds 1 and
			// 0x80 adds 2, giving lock index 3.
			int idx = 0;
			if ((status & 0x40) == 0x40)
				idx++;
			if ((status & 0x80) == 0x80)
				idx += 2;
			this._lock.SelectedIndex = idx;
			this.configModel.EnableEvents = true;
		}

		void OnKeyUp(object sender, KeyEventArgs e)
		{

		}

		/// <summary>
		/// Groups are edited in a modal form linked to a controller for this editor. The controller
		/// saves only when the dialog returns OK, and a failure is shown as a message.
		/// </summary>
		private void _btGroups_Click(object sender, EventArgs e)
		{
			try {
				GroupController g = new GroupController(this.editor);
				GroupForm f = new GroupForm();
				g.View = f;
				f.Controller = g;
				if (f.ShowDialog() == DialogResult.OK) {
					g.Save();
				}
			} catch (Exception ex) {
				APEnvironment.Engine.MessageService.Error(
					"Failed saving data:\n" + ex.Message);
			}
		}

		private void _stationAddress_ValueChanged(object sender, EventArgs e)
		{
			// The designer limits the station address to 125, so the byte conversion stays in
			// range.
			this.configModel.StationAddress = Convert.ToByte(this._stationAddress.Value);
		}

		private void _tsdr_ValueChanged(object sender, EventArgs e)
		{
			// The designer limits TSDR to 255, the largest value a byte can hold.
			this.configModel.MinTsdr = Convert.ToByte(this._tsdr.Value);
		}

		private void _lock_SelectedIndexChanged(object sender, EventArgs e)
		{
			int status = this.configModel.StationStatus;
			// Both lock bits are cleared, then set again from the index. For example, index 2 sets
			// only 0x80 and leaves other bits such as 0x08 unchanged.
			status = status & ~(0x40 | 0x80);
			int idx = this._lock.SelectedIndex;
			if ((idx & 0x1) == 0x1)
				status |= 0x40;
			if ((idx & 0x2) == 0x2)
				status |= 0x80;
			this.configModel.StationStatus = Convert.ToByte(status);
		}

		private void _wdControl_CheckedChanged(object sender, EventArgs e)
		{
			int status = this.configModel.StationStatus;
			// Only the 0x08 bit follows the checkbox; the lock bits keep their values.
			status = status & ~ 0x08;
			if (this._wdControl.Checked)
				status |= 0x08;
			this.configModel.StationStatus = Convert.ToByte(status);
		}

		private void _wdTime_ValueChanged(object sender, EventArgs e)
		{
		}

		#endregion

		#region IDPEditorPage Members


		public void UpdateParameter(IParameter parameter, IDataElement dataelement, string[] path)
		{
			//Doesn't apply
		}
		
		#endregion

        /// <summary>
        /// Layout and text come from the resource file under each control's name, so a renamed
        /// control needs a matching resource key.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DPSlaveParametersPage));
            this._identificationGroup = new System.Windows.Forms.GroupBox();
            this._identNumber = new System.Windows.Forms.TextBox();
            this._stationAddress = new System.Windows.Forms.NumericUpDown();
            this._StationAddressLabel = new System.Windows.Forms.Label();
            this._identNumberLabel = new System.Windows.Forms.Label();
            this._parameterGroup = new System.Windows.Forms.GroupBox();
            this._lock = new System.Windows.Forms.ComboBox();
            this._tsdr = new System.Windows.Forms.NumericUpDown();
            this._tsdrLabel = new System.Windows.Forms.Label();
            this._lockLabel = new System.Windows.Forms.Label();
            this._watchdogGroup = new System.Windows.Forms.GroupBox();
            this._wdTime = new PELTELOR.ElreVia.DeviceEditorProfibus.WatchdogUpDown();
            this._wdControl = new System.Windows.Forms.CheckBox();
            this._wdTimeLabel = new System.Windows.Forms.Label();
            this._btGroups = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._userParameter = new PELTELOR.ElreVia.DeviceEditorProfibus.UserParameterControl();
            this._identificationGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._stationAddress)).BeginInit();
            this._parameterGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tsdr)).BeginInit();
            this._watchdogGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._wdTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // _identificationGroup
            // 
            this._identificationGroup.Controls.Add(this._identNumber);
            this._identificationGroup.Controls.Add(this._stationAddress);
            this._identificationGroup.Controls.Add(this._StationAddressLabel);
            this._identificationGroup.Controls.Add(this._identNumberLabel);
            resources.ApplyResources(this._identificationGroup, "_identificationGroup");
            this._identificationGroup.Name = "_identificationGroup";
            this._identificationGroup.TabStop = false;
            // 
            // _identNumber
            // 
            resources.ApplyResources(this._identNumber, "_identNumber");
            this._identNumber.Name = "_identNumber";
            this._identNumber.ReadOnly = true;
            // 
            // _stationAddress
            // 
            resources.ApplyResources(this._stationAddress, "_stationAddress");
            this._stationAddress.Maximum = new decimal(new int[] {
            125,
            0,
            0,
            0});
            this._stationAddress.Name = "_stationAddress";
            this._stationAddress.ValueChanged += new System.EventHandler(this._stationAddress_ValueChanged);
            this._stationAddress.KeyUp += new System.Windows.Forms.KeyEventHandler(OnKeyUp);
            // 
            // _StationAddressLabel
            // 
            resources.ApplyResources(this._StationAddressLabel, "_StationAddressLabel");
            this._StationAddressLabel.Name = "_StationAddressLabel";
            // 
            // _identNumberLabel
            // 
            resources.ApplyResources(this._identNumberLabel, "_identNumberLabel");
            this._identNumberLabel.Name = "_identNumberLabel";
            // 
            // _parameterGroup
            // 
            this._parameterGroup.Controls.Add(this._lock);
            this._parameterGroup.Controls.Add(this._tsdr);
            this._parameterGroup.Controls.Add(this._tsdrLabel);
            this._parameterGroup.Controls.Add(this._lockLabel);
            resources.ApplyResources(this._parameterGroup, "_parameterGroup");
            this._parameterGroup.Name = "_parameterGroup";
            this._parameterGroup.TabStop = false;
            // 
            // _lock
            // 
            this._lock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._lock, "_lock");
            this._lock.Name = "_lock";
            this._lock.SelectedIndexChanged += new System.EventHandler(this._lock_SelectedIndexChanged);
            // 
            // _tsdr
            // 
            resources.ApplyResources(this._tsdr, "_tsdr");
            this._tsdr.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._tsdr.Name = "_tsdr";
            this._tsdr.ValueChanged += new System.EventHandler(this._tsdr_ValueChanged);
            this._tsdr.KeyUp += new System.Windows.Forms.KeyEventHandler(OnKeyUp);
            // 
            // _tsdrLabel
            // 
            resources.ApplyResources(this._tsdrLabel, "_tsdrLabel");
            this._tsdrLabel.Name = "_tsdrLabel";
            // 
            // _lockLabel
            // 
            resources.ApplyResources(this._lockLabel, "_lockLabel");
            this._lockLabel.Name = "_lockLabel";
            // 
            // _watchdogGroup
            // 
            this._watchdogGroup.Controls.Add(this._wdTime);
            this._watchdogGroup.Controls.Add(this._wdControl);
            this._watchdogGroup.Controls.Add(this._wdTimeLabel);
            resources.ApplyResources(this._watchdogGroup, "_watchdogGroup");
            this._watchdogGroup.Name = "_watchdogGroup";
            this._watchdogGroup.TabStop = false;
            // 
            // _wdTime
            // 
            resources.ApplyResources(this._wdTime, "_wdTime");
            this._wdTime.Maximum = new decimal(new int[] {
            650250,
            0,
            0,
            0});
            this._wdTime.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this._wdTime.Name = "_wdTime";
            this._wdTime.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._wdTime.WatchdogTime = ((uint)(1000u));
            this._wdTime.ValueChanged += new System.EventHandler(this._wdTime_ValueChanged);
            // 
            // _wdControl
            // 
            resources.ApplyResources(this._wdControl, "_wdControl");
            this._wdControl.Name = "_wdControl";
            this._wdControl.CheckedChanged += new System.EventHandler(this._wdControl_CheckedChanged);
            // 
            // _wdTimeLabel
            // 
            resources.ApplyResources(this._wdTimeLabel, "_wdTimeLabel");
            this._wdTimeLabel.Name = "_wdTimeLabel";
            // 
            // _btGroups
            // 
            resources.ApplyResources(this._btGroups, "_btGroups");
            this._btGroups.Name = "_btGroups";
            this._btGroups.UseVisualStyleBackColor = true;
            this._btGroups.Click += new System.EventHandler(this._btGroups_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorProfibus.Strings.profibuslogo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _userParameter
            // 
            resources.ApplyResources(this._userParameter, "_userParameter");
            this._userParameter.Name = "_userParameter";
            // 
            // DPSlaveParametersPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this._btGroups);
            this.Controls.Add(this._userParameter);
            this.Controls.Add(this._watchdogGroup);
            this.Controls.Add(this._identificationGroup);
            this.Controls.Add(this._parameterGroup);
            this.Name = "DPSlaveParametersPage";
            this._identificationGroup.ResumeLayout(false);
            this._identificationGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._stationAddress)).EndInit();
            this._parameterGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._tsdr)).EndInit();
            this._watchdogGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._wdTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
	}

	/// <summary>
	/// Factory for editors corresponding to IModuleInterface's
	/// </summary>
	[TypeGuid("{944A663A-F2C9-403b-A360-72C0514A8F2D}")]
	public class DeviceProfiBusDPEditorFactory : PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFactory
	{
		public DeviceProfiBusDPEditorFactory()
		{
		}
		/// <summary>
		/// Returns 100 for a DP master host connector, for a DP slave device connector whose device
		/// has no dtmProgID attribute, and for a DP module slave device connector. Anything else
		/// returns -1, including a null device or connector.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (deviceObject != null && connector != null) {
				if(connector.ConnectorRole == ConnectorRole.Host && connector.ModuleType == ModuleTypeIds.DpMaster) {
					return 100;
				}
				if(connector.ConnectorRole == ConnectorRole.Device) {
					if(connector.ModuleType == ModuleTypeIds.DpSlave && deviceObject.Attributes["dtmProgID"] == null) {
						return 100;
					} else if(connector.ModuleType == ModuleTypeIds.DpModuleSlave) {
						return 100;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Repeats the role and type tests from GetMatch but skips the dtmProgID check. Any other
		/// connector gets null.
		/// </summary>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			if(connector.ConnectorRole == ConnectorRole.Host && connector.ModuleType == ModuleTypeIds.DpMaster) {
				return new DPMasterConnectorEditor(deviceObject, connector, paramFilter);
			} else if(connector.ConnectorRole == ConnectorRole.Device && connector.ModuleType == ModuleTypeIds.DpSlave) {
				return new DPSlaveConnectorEditor(deviceObject, connector, paramFilter);
			} else if(connector.ConnectorRole == ConnectorRole.Device && connector.ModuleType == ModuleTypeIds.DpModuleSlave) {
				return new DPModuleConnectorEditor(deviceObject, connector, paramFilter);
			}
			return null;
		}

	}

}
