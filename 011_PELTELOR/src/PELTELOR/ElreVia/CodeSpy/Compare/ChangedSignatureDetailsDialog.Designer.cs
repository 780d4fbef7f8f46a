namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    partial class ChangedSignatureDetailsDialog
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

        private void InitializeComponent()
        {
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tpChangedVariables = new System.Windows.Forms.TabPage();
            this._tpDisassembly = new System.Windows.Forms.TabPage();
            this._btnDisassemblyExport = new System.Windows.Forms.Button();
            this._changedVariablesView = new ChangedVariablesView();
            this._dualTextAreaDisassembly = new DualTextArea();
            this._tabControl.SuspendLayout();
            this._tpChangedVariables.SuspendLayout();
            this._tpDisassembly.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tpChangedVariables);
            this._tabControl.Controls.Add(this._tpDisassembly);
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.Location = new System.Drawing.Point(0, 0);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(910, 486);
            this._tabControl.TabIndex = 0;
            // 
            // _tpChangedVariables
            // 
            this._tpChangedVariables.Controls.Add(this._changedVariablesView);
            this._tpChangedVariables.Location = new System.Drawing.Point(4, 25);
            this._tpChangedVariables.Name = "_tpChangedVariables";
            this._tpChangedVariables.Padding = new System.Windows.Forms.Padding(3);
            this._tpChangedVariables.Size = new System.Drawing.Size(902, 457);
            this._tpChangedVariables.TabIndex = 0;
            this._tpChangedVariables.Text = "Changed Variables";
            this._tpChangedVariables.UseVisualStyleBackColor = true;
            // 
            // _tpDisassembly
            // 
            this._tpDisassembly.Controls.Add(this._dualTextAreaDisassembly);
            this._tpDisassembly.Controls.Add(this._btnDisassemblyExport);
            this._tpDisassembly.Location = new System.Drawing.Point(4, 25);
            this._tpDisassembly.Name = "_tpDisassembly";
            this._tpDisassembly.Padding = new System.Windows.Forms.Padding(3);
            this._tpDisassembly.Size = new System.Drawing.Size(902, 457);
            this._tpDisassembly.TabIndex = 1;
            this._tpDisassembly.Text = "Disassembly";
            this._tpDisassembly.UseVisualStyleBackColor = true;
            // 
            // _btnDisassemblyExport
            // 
            this._btnDisassemblyExport.Location = new System.Drawing.Point(3, 0);
            this._btnDisassemblyExport.Name = "_btnDisassemblyExport";
            this._btnDisassemblyExport.Size = new System.Drawing.Size(46, 26);
            this._btnDisassemblyExport.TabIndex = 1;
            this._btnDisassemblyExport.UseVisualStyleBackColor = true;
            this._btnDisassemblyExport.Click += new System.EventHandler(this._btnDisassemblyExport_Click);
            // 
            // _changedVariablesView
            // 
            this._changedVariablesView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._changedVariablesView.Location = new System.Drawing.Point(3, 3);
            this._changedVariablesView.Name = "_changedVariablesView";
            this._changedVariablesView.Size = new System.Drawing.Size(896, 451);
            this._changedVariablesView.TabIndex = 0;
            // 
            // _dualTextAreaDisassembly
            // 
            this._dualTextAreaDisassembly.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dualTextAreaDisassembly.Location = new System.Drawing.Point(3, 32);
            this._dualTextAreaDisassembly.Name = "_dualTextAreaDisassembly";
            this._dualTextAreaDisassembly.Size = new System.Drawing.Size(891, 425);
            this._dualTextAreaDisassembly.TabIndex = 2;
            // 
            // ChangedSignatureDetailsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(910, 486);
            this.Controls.Add(this._tabControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ChangedSignatureDetailsDialog";
            this.ShowIcon = false;
            this.Text = "ChangedSignatureDetailsDialog";
            this._tabControl.ResumeLayout(false);
            this._tpChangedVariables.ResumeLayout(false);
            this._tpDisassembly.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tpChangedVariables;
        private System.Windows.Forms.TabPage _tpDisassembly;
        private System.Windows.Forms.Button _btnDisassemblyExport;
        private DualTextArea _dualTextAreaDisassembly;
        private ChangedVariablesView _changedVariablesView;
    }
}
