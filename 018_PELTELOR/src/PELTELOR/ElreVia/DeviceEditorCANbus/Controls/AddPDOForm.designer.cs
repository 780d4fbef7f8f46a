namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    partial class AddPDOForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPDOForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._PDOView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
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
            // _PDOView
            // 
            resources.ApplyResources(this._PDOView, "_PDOView");
            this._PDOView.AutoRestoreSelection = false;
            this._PDOView.BackColor = System.Drawing.Color.White;
            this._PDOView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._PDOView.DoNotShrinkColumnsAutomatically = false;
            this._PDOView.ForceFocusOnClick = false;
            this._PDOView.GridLines = false;
            this._PDOView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._PDOView.ImmediateEdit = false;
            this._PDOView.Indent = 20;
            this._PDOView.KeepColumnWidthsAdjusted = true;
            this._PDOView.Model = null;
            this._PDOView.MultiSelect = true;
            this._PDOView.Name = "_PDOView";
            this._PDOView.NoSearchStrings = false;
            this._PDOView.OpenEditOnDblClk = true;
            this._PDOView.ReadOnly = false;
            this._PDOView.Scrollable = true;
            this._PDOView.ShowLines = true;
            this._PDOView.ShowPlusMinus = true;
            this._PDOView.ShowRootLines = true;
            this._PDOView.ToggleOnDblClk = false;
            this._PDOView.SelectionChanged += new System.EventHandler(this._PDOView_SelectionChanged);
            this._PDOView.DoubleClick += new System.EventHandler(this._PDOView_DoubleClick);
            // 
            // AddPDOForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._PDOView);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddPDOForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private global::System.Windows.Forms.Button _btOK;
        private global::System.Windows.Forms.Button _btCancel;
        private global::PELTELOR.ElreVia.Controls.Controls.TreeTableView _PDOView;
    }
}
