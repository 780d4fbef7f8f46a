namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    partial class Segments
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._ttvSegments = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _ttvSegments
            // 
            this._ttvSegments.AllowColumnReorder = false;
            this._ttvSegments.AutoRestoreSelection = false;
            this._ttvSegments.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSegments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvSegments.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ttvSegments.DoNotShrinkColumnsAutomatically = false;
            this._ttvSegments.ForceFocusOnClick = true;
            this._ttvSegments.GridLines = true;
            this._ttvSegments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvSegments.ImmediateEdit = true;
            this._ttvSegments.Indent = 30;
            this._ttvSegments.KeepColumnWidthsAdjusted = true;
            this._ttvSegments.Location = new System.Drawing.Point(0, 0);
            this._ttvSegments.Model = null;
            this._ttvSegments.MultiSelect = false;
            this._ttvSegments.Name = "_ttvSegments";
            this._ttvSegments.NoSearchStrings = false;
            this._ttvSegments.OnlyWhenFocused = false;
            this._ttvSegments.OpenEditOnDblClk = true;
            this._ttvSegments.ReadOnly = false;
            this._ttvSegments.Scrollable = true;
            this._ttvSegments.ShowLines = true;
            this._ttvSegments.ShowPlusMinus = true;
            this._ttvSegments.ShowRootLines = false;
            this._ttvSegments.Size = new System.Drawing.Size(575, 332);
            this._ttvSegments.SmallImageList = null;
            this._ttvSegments.TabIndex = 10;
            this._ttvSegments.ToggleOnDblClk = false;
            this._ttvSegments.SelectionChanged += new System.EventHandler(this._ttvSegments_SelectionChanged);
            // 
            // Segments
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ttvSegments);
            this.Name = "Segments";
            this.Size = new System.Drawing.Size(575, 332);
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvSegments;
    }
}
