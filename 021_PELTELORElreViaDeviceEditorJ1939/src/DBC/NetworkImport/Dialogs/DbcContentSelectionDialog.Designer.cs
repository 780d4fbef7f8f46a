namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport.Dialogs
{
	partial class DbcContentSelectionDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbcContentSelectionDialog));
			this._dbcContentView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._enableSignalConversion = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _dbcContentView
			// 
			this._dbcContentView.AllowColumnReorder = true;
			resources.ApplyResources(this._dbcContentView, "_dbcContentView");
			this._dbcContentView.AutoRestoreSelection = false;
			this._dbcContentView.BackColor = System.Drawing.SystemColors.Window;
			this._dbcContentView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._dbcContentView.DoNotShrinkColumnsAutomatically = false;
			this._dbcContentView.ForceFocusOnClick = true;
			this._dbcContentView.GridLines = false;
			this._dbcContentView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._dbcContentView.HideSelection = false;
			this._dbcContentView.ImmediateEdit = true;
			this._dbcContentView.Indent = 20;
			this._dbcContentView.KeepColumnWidthsAdjusted = true;
			this._dbcContentView.Model = null;
			this._dbcContentView.MultiSelect = true;
			this._dbcContentView.Name = "_dbcContentView";
			this._dbcContentView.NoSearchStrings = false;
			this._dbcContentView.OnlyWhenFocused = false;
			this._dbcContentView.OpenEditOnDblClk = false;
			this._dbcContentView.ReadOnly = false;
			this._dbcContentView.Scrollable = true;
			this._dbcContentView.ShowLines = true;
			this._dbcContentView.ShowPlusMinus = true;
			this._dbcContentView.ShowRootLines = false;
			this._dbcContentView.ToggleOnDblClk = false;
			this._dbcContentView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._dbcContentView_ColumnClick);
			this._dbcContentView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._dbcContentView_MouseDown);
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOK.Name = "_btOK";
			this._btOK.UseVisualStyleBackColor = true;
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			// 
			// _enableSignalConversion
			// 
			resources.ApplyResources(this._enableSignalConversion, "_enableSignalConversion");
			this._enableSignalConversion.Checked = true;
			this._enableSignalConversion.CheckState = System.Windows.Forms.CheckState.Checked;
			this._enableSignalConversion.Name = "_enableSignalConversion";
			this._enableSignalConversion.UseVisualStyleBackColor = true;
			this._enableSignalConversion.CheckedChanged += new System.EventHandler(this._enableSignalConversion_CheckedChanged);
			// 
			// DbcContentSelectionDialog
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._enableSignalConversion);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._dbcContentView);
			this.MinimizeBox = false;
			this.Name = "DbcContentSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _dbcContentView;
		private System.Windows.Forms.Button _btOK;
		private System.Windows.Forms.Button _btCancel;
		private System.Windows.Forms.CheckBox _enableSignalConversion;
	}
}
