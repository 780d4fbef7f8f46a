namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    partial class AddSRDOForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSRDOForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._SRDOView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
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
            // _SRDOView
            // 
            resources.ApplyResources(this._SRDOView, "_SRDOView");
            this._SRDOView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._SRDOView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._SRDOView.DoNotShrinkColumnsAutomatically = false;
            this._SRDOView.ForceFocusOnClick = false;
            this._SRDOView.GridLines = false;
            this._SRDOView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._SRDOView.HideSelection = true;
            this._SRDOView.ImmediateEdit = false;
            this._SRDOView.Indent = 20;
            this._SRDOView.KeepColumnWidthsAdjusted = true;
            this._SRDOView.Model = null;
            this._SRDOView.MultiSelect = false;
            this._SRDOView.Name = "_SRDOView";
            this._SRDOView.NoSearchStrings = false;
            this._SRDOView.OpenEditOnDblClk = true;
            this._SRDOView.ReadOnly = false;
            this._SRDOView.Scrollable = true;
            this._SRDOView.ShowLines = true;
            this._SRDOView.ShowPlusMinus = true;
            this._SRDOView.ShowRootLines = true;
            this._SRDOView.ToggleOnDblClk = false;
            this._SRDOView.SelectionChanged += new System.EventHandler(this._SRDOView_SelectionChanged);
            this._SRDOView.DoubleClick += new System.EventHandler(this._SRDOView_DoubleClick);
            // 
            // AddSRDOForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._SRDOView);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddSRDOForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _SRDOView;
    }
}
