/*
 * Dialog that lists UpdateInformation entries in a tree-table view and closes with OK from the
 * update button or Cancel from the cancel button. Callers assign UpdateInfo before showing it, and
 * texts and layout come from the form's resources.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.UpdateDevice;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
	public class UpdateDeviceForm : Form
	{
		private LList<UpdateInformation> _UpdateInfo; 
		private IContainer components;
		private TreeTableView _UpdateDeviceView;
		private Button _btUpdate;
		private Button _btCancel;
		private Label label1;
		
		public UpdateDeviceForm()
		{
			InitializeComponent();
		}

		public LList<UpdateInformation> UpdateInfo
		{
			get {
				return _UpdateInfo;
			}
			// Each assignment builds a new UpdateDeviceModel around the list and replaces the
			// view's model.
			set {
				_UpdateInfo = value;
				_UpdateDeviceView.Model = new UpdateDeviceModel(_UpdateInfo);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateDeviceForm));
			this._btUpdate = new Button();
			this._btCancel = new Button();
			this.label1 = new Label();
			this._UpdateDeviceView = new TreeTableView();
			this.SuspendLayout();
			// 
			// _btUpdate
			// 
			resources.ApplyResources(this._btUpdate, "_btUpdate");
			this._btUpdate.DialogResult = DialogResult.OK;
			this._btUpdate.Name = "_btUpdate";
			this._btUpdate.UseVisualStyleBackColor = true;
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _UpdateDeviceView
			// 
			this._UpdateDeviceView.AllowColumnReorder = false;
			resources.ApplyResources(this._UpdateDeviceView, "_UpdateDeviceView");
			this._UpdateDeviceView.AutoRestoreSelection = true;
			((Control)this._UpdateDeviceView).BackColor = SystemColors.Window;
			this._UpdateDeviceView.BorderStyle = BorderStyle.Fixed3D;
			this._UpdateDeviceView.DoNotShrinkColumnsAutomatically = false;
			this._UpdateDeviceView.ForceFocusOnClick = false;
			this._UpdateDeviceView.GridLines = false;
			this._UpdateDeviceView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._UpdateDeviceView.ImmediateEdit = false;
			this._UpdateDeviceView.Indent = 20;
			this._UpdateDeviceView.KeepColumnWidthsAdjusted = true;
			this._UpdateDeviceView.Model = null;
			this._UpdateDeviceView.MultiSelect = true;
			((Control)this._UpdateDeviceView).Name = "_UpdateDeviceView";
			this._UpdateDeviceView.NoSearchStrings = false;
			this._UpdateDeviceView.OnlyWhenFocused = false;
			this._UpdateDeviceView.OpenEditOnDblClk = false;
			this._UpdateDeviceView.ReadOnly = false;
			this._UpdateDeviceView.Scrollable = true;
			this._UpdateDeviceView.ShowLines = true;
			this._UpdateDeviceView.ShowPlusMinus = true;
			this._UpdateDeviceView.ShowRootLines = false;
			this._UpdateDeviceView.ToggleOnDblClk = false;
			// 
			// UpdateDeviceForm
			// 
			this.AcceptButton = this._btUpdate;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btUpdate);
			this.Controls.Add(this._UpdateDeviceView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateDeviceForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
