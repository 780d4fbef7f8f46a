using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    [SuppressMessage("AP.Patterns", "Pat002")]
    public class CompileInfoDiffOptionsDialog : Form
    {
        public CompileInfoDiffOptionsDialog()
        {
            InitializeComponent();
            _cbDumpInspectedCodeSizes.Checked = true;
            _cbDumpIgnoredCompiledPous.Checked = true;
            _cbDumpDuplicateCompiledPous.Checked = true;
            _cbDumpNotFoundCompiledPous.Checked = true;
            _cbDumpCompiledPousWithDifferentCodeSizes.Checked = true;
            _cbDumpAggregatedCodeSizeSums.Checked = true;
            _cbDumpChecksumComparison.Checked = true;
            _cbDumpCrossRefsComparison.Checked = true;
        }

        internal CompileInfoDiffOptions CompileInfoDiffOptions
        {
            get
            {
                return new CompileInfoDiffOptions
                {
                    bDumpInspectedCodeSizes = _cbDumpInspectedCodeSizes.Checked,
                    bDumpIgnoredCompiledPous = _cbDumpIgnoredCompiledPous.Checked,
                    bDumpDuplicateCompiledPous = _cbDumpDuplicateCompiledPous.Checked,
                    bDumpNotFoundCompiledPous = _cbDumpNotFoundCompiledPous.Checked,
                    bDumpCompiledPousWithDifferentCodeSizes = _cbDumpCompiledPousWithDifferentCodeSizes.Checked,
                    bDumpAggregatedCodeSizeSums = _cbDumpAggregatedCodeSizeSums.Checked,
                    bDumpChecksumComparison = _cbDumpChecksumComparison.Checked,
                    bDumpCrossRefsComparison = _cbDumpCrossRefsComparison.Checked
                };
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompileInfoDiffOptionsDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cbDumpInspectedCodeSizes = new System.Windows.Forms.CheckBox();
            this._cbDumpIgnoredCompiledPous = new System.Windows.Forms.CheckBox();
            this._cbDumpDuplicateCompiledPous = new System.Windows.Forms.CheckBox();
            this._cbDumpNotFoundCompiledPous = new System.Windows.Forms.CheckBox();
            this._cbDumpCompiledPousWithDifferentCodeSizes = new System.Windows.Forms.CheckBox();
            this._cbDumpAggregatedCodeSizeSums = new System.Windows.Forms.CheckBox();
            this._cbDumpChecksumComparison = new System.Windows.Forms.CheckBox();
            this._cbDumpCrossRefsComparison = new System.Windows.Forms.CheckBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cbDumpInspectedCodeSizes
            // 
            resources.ApplyResources(this._cbDumpInspectedCodeSizes, "_cbDumpInspectedCodeSizes");
            this._cbDumpInspectedCodeSizes.Name = "_cbDumpInspectedCodeSizes";
            this._cbDumpInspectedCodeSizes.UseVisualStyleBackColor = true;
            // 
            // _cbDumpIgnoredCompiledPous
            // 
            resources.ApplyResources(this._cbDumpIgnoredCompiledPous, "_cbDumpIgnoredCompiledPous");
            this._cbDumpIgnoredCompiledPous.Name = "_cbDumpIgnoredCompiledPous";
            this._cbDumpIgnoredCompiledPous.UseVisualStyleBackColor = true;
            // 
            // _cbDumpDuplicateCompiledPous
            // 
            resources.ApplyResources(this._cbDumpDuplicateCompiledPous, "_cbDumpDuplicateCompiledPous");
            this._cbDumpDuplicateCompiledPous.Name = "_cbDumpDuplicateCompiledPous";
            this._cbDumpDuplicateCompiledPous.UseVisualStyleBackColor = true;
            // 
            // _cbDumpNotFoundCompiledPous
            // 
            resources.ApplyResources(this._cbDumpNotFoundCompiledPous, "_cbDumpNotFoundCompiledPous");
            this._cbDumpNotFoundCompiledPous.Name = "_cbDumpNotFoundCompiledPous";
            this._cbDumpNotFoundCompiledPous.UseVisualStyleBackColor = true;
            // 
            // _cbDumpCompiledPousWithDifferentCodeSizes
            // 
            resources.ApplyResources(this._cbDumpCompiledPousWithDifferentCodeSizes, "_cbDumpCompiledPousWithDifferentCodeSizes");
            this._cbDumpCompiledPousWithDifferentCodeSizes.Name = "_cbDumpCompiledPousWithDifferentCodeSizes";
            this._cbDumpCompiledPousWithDifferentCodeSizes.UseVisualStyleBackColor = true;
            // 
            // _cbDumpAggregatedCodeSizeSums
            // 
            resources.ApplyResources(this._cbDumpAggregatedCodeSizeSums, "_cbDumpAggregatedCodeSizeSums");
            this._cbDumpAggregatedCodeSizeSums.Name = "_cbDumpAggregatedCodeSizeSums";
            this._cbDumpAggregatedCodeSizeSums.UseVisualStyleBackColor = true;
            // 
            // _cbDumpChecksumComparison
            // 
            resources.ApplyResources(this._cbDumpChecksumComparison, "_cbDumpChecksumComparison");
            this._cbDumpChecksumComparison.Name = "_cbDumpChecksumComparison";
            this._cbDumpChecksumComparison.UseVisualStyleBackColor = true;
            // 
            // _cbDumpCrossRefsComparison
            // 
            resources.ApplyResources(this._cbDumpCrossRefsComparison, "_cbDumpCrossRefsComparison");
            this._cbDumpCrossRefsComparison.Name = "_cbDumpCrossRefsComparison";
            this._cbDumpCrossRefsComparison.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            // 
            // CompileInfoDiffOptionsDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._cbDumpCrossRefsComparison);
            this.Controls.Add(this._cbDumpChecksumComparison);
            this.Controls.Add(this._cbDumpAggregatedCodeSizeSums);
            this.Controls.Add(this._cbDumpCompiledPousWithDifferentCodeSizes);
            this.Controls.Add(this._cbDumpNotFoundCompiledPous);
            this.Controls.Add(this._cbDumpDuplicateCompiledPous);
            this.Controls.Add(this._cbDumpIgnoredCompiledPous);
            this.Controls.Add(this._cbDumpInspectedCodeSizes);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompileInfoDiffOptionsDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void _okButton_Click(object sender, EventArgs e)
        {
        }

        private Button _okButton;
        private CheckBox _cbDumpInspectedCodeSizes;
        private CheckBox _cbDumpIgnoredCompiledPous;
        private CheckBox _cbDumpDuplicateCompiledPous;
        private CheckBox _cbDumpNotFoundCompiledPous;
        private CheckBox _cbDumpCompiledPousWithDifferentCodeSizes;
        private CheckBox _cbDumpAggregatedCodeSizeSums;
        private CheckBox _cbDumpChecksumComparison;
        private CheckBox _cbDumpCrossRefsComparison;
        private Button _cancelButton;
        private System.ComponentModel.Container components;

    }
}
