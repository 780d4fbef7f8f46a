namespace DataloggerWizard
{
	partial class DataloggerWizardConfigurationPageForm
	{
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		///  Clean up any resources being used.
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
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataloggerWizardConfigurationPageForm));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.buttonsLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonGenerateCode = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxConfiguration = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.labelFileName = new System.Windows.Forms.Label();
            this.labelStorageMode = new System.Windows.Forms.Label();
            this.labelFileRecords = new System.Windows.Forms.Label();
            this.labelNumberFiles = new System.Windows.Forms.Label();
            this.labelLogMode = new System.Windows.Forms.Label();
            this.labelTriggerBefore = new System.Windows.Forms.Label();
            this.labelTriggerAfter = new System.Windows.Forms.Label();
            this.labelTriggerTag = new System.Windows.Forms.Label();
            this.labelRecordInterval = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.textBoxFileRecords = new System.Windows.Forms.TextBox();
            this.textBoxNumberFiles = new System.Windows.Forms.TextBox();
            this.textBoxTriggerBefore = new System.Windows.Forms.TextBox();
            this.textBoxTriggerAfter = new System.Windows.Forms.TextBox();
            this.textBoxRecordInterval = new System.Windows.Forms.TextBox();
            this.checkBoxCircular = new System.Windows.Forms.CheckBox();
            this.checkBoxCommaDelimiter = new System.Windows.Forms.CheckBox();
            this.comboBoxStorageMode = new System.Windows.Forms.ComboBox();
            this.comboBoxLogMode = new System.Windows.Forms.ComboBox();
            this.singleLineMappingTriggerTag = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.labelEnable = new System.Windows.Forms.Label();
            this.groupBoxDiagnostic = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelDone = new System.Windows.Forms.Label();
            this.labelBusy = new System.Windows.Forms.Label();
            this.labelError = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.labelCurrentRecords = new System.Windows.Forms.Label();
            this.labelMissedTriggers = new System.Windows.Forms.Label();
            this.singleLineMappingDone = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.singleLineMappingBusy = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.singleLineMappingError = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.singleLineMappingStatus = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.singleLineMappingCurrentRecord = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.singleLineMappingMissedTriggers = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.groupBoxInputs = new System.Windows.Forms.GroupBox();
            this.dataGridViewInputs = new System.Windows.Forms.DataGridView();
            this.ColumnInputHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnInputValueTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.singleLineMappingEnable = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mainLayout.SuspendLayout();
            this.buttonsLayout.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBoxConfiguration.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBoxDiagnostic.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBoxInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewInputs)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.buttonsLayout, 0, 1);
            this.mainLayout.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // buttonsLayout
            // 
            resources.ApplyResources(this.buttonsLayout, "buttonsLayout");
            this.buttonsLayout.Controls.Add(this.buttonGenerateCode);
            this.buttonsLayout.Name = "buttonsLayout";
            // 
            // buttonGenerateCode
            // 
            resources.ApplyResources(this.buttonGenerateCode, "buttonGenerateCode");
            this.buttonGenerateCode.Name = "buttonGenerateCode";
            this.buttonGenerateCode.UseVisualStyleBackColor = true;
            this.buttonGenerateCode.Click += new System.EventHandler(this.ButtonGenerate_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBoxInputs, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.groupBoxConfiguration, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.groupBoxDiagnostic, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // groupBoxConfiguration
            // 
            resources.ApplyResources(this.groupBoxConfiguration, "groupBoxConfiguration");
            this.groupBoxConfiguration.Controls.Add(this.tableLayoutPanel3);
            this.groupBoxConfiguration.Name = "groupBoxConfiguration";
            this.groupBoxConfiguration.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.labelFileName, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelStorageMode, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.labelFileRecords, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.labelNumberFiles, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.labelLogMode, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.labelTriggerBefore, 0, 6);
            this.tableLayoutPanel3.Controls.Add(this.labelTriggerAfter, 0, 7);
            this.tableLayoutPanel3.Controls.Add(this.labelTriggerTag, 0, 8);
            this.tableLayoutPanel3.Controls.Add(this.labelRecordInterval, 0, 9);
            this.tableLayoutPanel3.Controls.Add(this.textBoxFileName, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.textBoxFileRecords, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.textBoxNumberFiles, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.textBoxTriggerBefore, 1, 6);
            this.tableLayoutPanel3.Controls.Add(this.textBoxTriggerAfter, 1, 7);
            this.tableLayoutPanel3.Controls.Add(this.textBoxRecordInterval, 1, 9);
            this.tableLayoutPanel3.Controls.Add(this.checkBoxCircular, 1, 5);
            this.tableLayoutPanel3.Controls.Add(this.checkBoxCommaDelimiter, 1, 10);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxStorageMode, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxLogMode, 1, 4);
            this.tableLayoutPanel3.Controls.Add(this.singleLineMappingTriggerTag, 1, 8);
            this.tableLayoutPanel3.Controls.Add(this.labelEnable, 0, 11);
            this.tableLayoutPanel3.Controls.Add(this.singleLineMappingEnable, 1, 11);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // labelStorageMode
            // 
            resources.ApplyResources(this.labelStorageMode, "labelStorageMode");
            this.labelStorageMode.Name = "labelStorageMode";
            // 
            // labelFileRecords
            // 
            resources.ApplyResources(this.labelFileRecords, "labelFileRecords");
            this.labelFileRecords.Name = "labelFileRecords";
            // 
            // labelNumberFiles
            // 
            resources.ApplyResources(this.labelNumberFiles, "labelNumberFiles");
            this.labelNumberFiles.Name = "labelNumberFiles";
            // 
            // labelLogMode
            // 
            resources.ApplyResources(this.labelLogMode, "labelLogMode");
            this.labelLogMode.Name = "labelLogMode";
            // 
            // labelTriggerBefore
            // 
            resources.ApplyResources(this.labelTriggerBefore, "labelTriggerBefore");
            this.labelTriggerBefore.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelTriggerBefore.Name = "labelTriggerBefore";
            // 
            // labelTriggerAfter
            // 
            resources.ApplyResources(this.labelTriggerAfter, "labelTriggerAfter");
            this.labelTriggerAfter.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelTriggerAfter.Name = "labelTriggerAfter";
            // 
            // labelTriggerTag
            // 
            resources.ApplyResources(this.labelTriggerTag, "labelTriggerTag");
            this.labelTriggerTag.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelTriggerTag.Name = "labelTriggerTag";
            // 
            // labelRecordInterval
            // 
            resources.ApplyResources(this.labelRecordInterval, "labelRecordInterval");
            this.labelRecordInterval.Name = "labelRecordInterval";
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            this.toolTip1.SetToolTip(this.textBoxFileName, resources.GetString("textBoxFileName.ToolTip"));
            // 
            // textBoxFileRecords
            // 
            resources.ApplyResources(this.textBoxFileRecords, "textBoxFileRecords");
            this.textBoxFileRecords.Name = "textBoxFileRecords";
            this.toolTip1.SetToolTip(this.textBoxFileRecords, resources.GetString("textBoxFileRecords.ToolTip"));
            // 
            // textBoxNumberFiles
            // 
            resources.ApplyResources(this.textBoxNumberFiles, "textBoxNumberFiles");
            this.textBoxNumberFiles.Name = "textBoxNumberFiles";
            this.toolTip1.SetToolTip(this.textBoxNumberFiles, resources.GetString("textBoxNumberFiles.ToolTip"));
            // 
            // textBoxTriggerBefore
            // 
            resources.ApplyResources(this.textBoxTriggerBefore, "textBoxTriggerBefore");
            this.textBoxTriggerBefore.Name = "textBoxTriggerBefore";
            this.toolTip1.SetToolTip(this.textBoxTriggerBefore, resources.GetString("textBoxTriggerBefore.ToolTip"));
            // 
            // textBoxTriggerAfter
            // 
            resources.ApplyResources(this.textBoxTriggerAfter, "textBoxTriggerAfter");
            this.textBoxTriggerAfter.Name = "textBoxTriggerAfter";
            this.toolTip1.SetToolTip(this.textBoxTriggerAfter, resources.GetString("textBoxTriggerAfter.ToolTip"));
            // 
            // textBoxRecordInterval
            // 
            resources.ApplyResources(this.textBoxRecordInterval, "textBoxRecordInterval");
            this.textBoxRecordInterval.Name = "textBoxRecordInterval";
            this.toolTip1.SetToolTip(this.textBoxRecordInterval, resources.GetString("textBoxRecordInterval.ToolTip"));
            // 
            // checkBoxCircular
            // 
            resources.ApplyResources(this.checkBoxCircular, "checkBoxCircular");
            this.checkBoxCircular.Name = "checkBoxCircular";
            this.toolTip1.SetToolTip(this.checkBoxCircular, resources.GetString("checkBoxCircular.ToolTip"));
            this.checkBoxCircular.UseVisualStyleBackColor = true;
            // 
            // checkBoxCommaDelimiter
            // 
            resources.ApplyResources(this.checkBoxCommaDelimiter, "checkBoxCommaDelimiter");
            this.checkBoxCommaDelimiter.Name = "checkBoxCommaDelimiter";
            this.toolTip1.SetToolTip(this.checkBoxCommaDelimiter, resources.GetString("checkBoxCommaDelimiter.ToolTip"));
            this.checkBoxCommaDelimiter.UseVisualStyleBackColor = true;
            // 
            // comboBoxStorageMode
            // 
            resources.ApplyResources(this.comboBoxStorageMode, "comboBoxStorageMode");
            this.comboBoxStorageMode.FormattingEnabled = true;
            this.comboBoxStorageMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxStorageMode.Items"),
            resources.GetString("comboBoxStorageMode.Items1"),
            resources.GetString("comboBoxStorageMode.Items2")});
            this.comboBoxStorageMode.Name = "comboBoxStorageMode";
            this.toolTip1.SetToolTip(this.comboBoxStorageMode, resources.GetString("comboBoxStorageMode.ToolTip"));
            // 
            // comboBoxLogMode
            // 
            resources.ApplyResources(this.comboBoxLogMode, "comboBoxLogMode");
            this.comboBoxLogMode.FormattingEnabled = true;
            this.comboBoxLogMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxLogMode.Items"),
            resources.GetString("comboBoxLogMode.Items1")});
            this.comboBoxLogMode.Name = "comboBoxLogMode";
            this.toolTip1.SetToolTip(this.comboBoxLogMode, resources.GetString("comboBoxLogMode.ToolTip"));
            this.comboBoxLogMode.SelectedValueChanged += new System.EventHandler(this.ComboBoxLogMode_SelectedValueChanged);
            // 
            // singleLineMappingTriggerTag
            // 
            resources.ApplyResources(this.singleLineMappingTriggerTag, "singleLineMappingTriggerTag");
            this.singleLineMappingTriggerTag.Name = "singleLineMappingTriggerTag";
            this.toolTip1.SetToolTip(this.singleLineMappingTriggerTag, resources.GetString("singleLineMappingTriggerTag.ToolTip"));
            // 
            // labelEnable
            // 
            resources.ApplyResources(this.labelEnable, "labelEnable");
            this.labelEnable.Name = "labelEnable";
            // 
            // groupBoxDiagnostic
            // 
            resources.ApplyResources(this.groupBoxDiagnostic, "groupBoxDiagnostic");
            this.groupBoxDiagnostic.Controls.Add(this.tableLayoutPanel4);
            this.groupBoxDiagnostic.Name = "groupBoxDiagnostic";
            this.groupBoxDiagnostic.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelDone, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelBusy, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.labelError, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.labelStatus, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.labelCurrentRecords, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.labelMissedTriggers, 0, 5);
            this.tableLayoutPanel4.Controls.Add(this.singleLineMappingDone, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.singleLineMappingBusy, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.singleLineMappingError, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.singleLineMappingStatus, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.singleLineMappingCurrentRecord, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.singleLineMappingMissedTriggers, 1, 5);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelDone
            // 
            resources.ApplyResources(this.labelDone, "labelDone");
            this.labelDone.Name = "labelDone";
            // 
            // labelBusy
            // 
            resources.ApplyResources(this.labelBusy, "labelBusy");
            this.labelBusy.Name = "labelBusy";
            // 
            // labelError
            // 
            resources.ApplyResources(this.labelError, "labelError");
            this.labelError.Name = "labelError";
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // labelCurrentRecords
            // 
            resources.ApplyResources(this.labelCurrentRecords, "labelCurrentRecords");
            this.labelCurrentRecords.Name = "labelCurrentRecords";
            // 
            // labelMissedTriggers
            // 
            resources.ApplyResources(this.labelMissedTriggers, "labelMissedTriggers");
            this.labelMissedTriggers.Name = "labelMissedTriggers";
            // 
            // singleLineMappingDone
            // 
            resources.ApplyResources(this.singleLineMappingDone, "singleLineMappingDone");
            this.singleLineMappingDone.Name = "singleLineMappingDone";
            this.toolTip1.SetToolTip(this.singleLineMappingDone, resources.GetString("singleLineMappingDone.ToolTip"));
            // 
            // singleLineMappingBusy
            // 
            resources.ApplyResources(this.singleLineMappingBusy, "singleLineMappingBusy");
            this.singleLineMappingBusy.Name = "singleLineMappingBusy";
            this.toolTip1.SetToolTip(this.singleLineMappingBusy, resources.GetString("singleLineMappingBusy.ToolTip"));
            // 
            // singleLineMappingError
            // 
            resources.ApplyResources(this.singleLineMappingError, "singleLineMappingError");
            this.singleLineMappingError.Name = "singleLineMappingError";
            this.toolTip1.SetToolTip(this.singleLineMappingError, resources.GetString("singleLineMappingError.ToolTip"));
            // 
            // singleLineMappingStatus
            // 
            resources.ApplyResources(this.singleLineMappingStatus, "singleLineMappingStatus");
            this.singleLineMappingStatus.Name = "singleLineMappingStatus";
            this.toolTip1.SetToolTip(this.singleLineMappingStatus, resources.GetString("singleLineMappingStatus.ToolTip"));
            // 
            // singleLineMappingCurrentRecord
            // 
            resources.ApplyResources(this.singleLineMappingCurrentRecord, "singleLineMappingCurrentRecord");
            this.singleLineMappingCurrentRecord.Name = "singleLineMappingCurrentRecord";
            this.toolTip1.SetToolTip(this.singleLineMappingCurrentRecord, resources.GetString("singleLineMappingCurrentRecord.ToolTip"));
            // 
            // singleLineMappingMissedTriggers
            // 
            resources.ApplyResources(this.singleLineMappingMissedTriggers, "singleLineMappingMissedTriggers");
            this.singleLineMappingMissedTriggers.Name = "singleLineMappingMissedTriggers";
            this.toolTip1.SetToolTip(this.singleLineMappingMissedTriggers, resources.GetString("singleLineMappingMissedTriggers.ToolTip"));
            // 
            // groupBoxInputs
            // 
            resources.ApplyResources(this.groupBoxInputs, "groupBoxInputs");
            this.groupBoxInputs.Controls.Add(this.dataGridViewInputs);
            this.groupBoxInputs.Name = "groupBoxInputs";
            this.groupBoxInputs.TabStop = false;
            // 
            // dataGridViewInputs
            // 
            this.dataGridViewInputs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewInputs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnInputHeader,
            this.ColumnInputValueTag});
            resources.ApplyResources(this.dataGridViewInputs, "dataGridViewInputs");
            this.dataGridViewInputs.Name = "dataGridViewInputs";
            // 
            // ColumnInputHeader
            // 
            resources.ApplyResources(this.ColumnInputHeader, "ColumnInputHeader");
            this.ColumnInputHeader.Name = "ColumnInputHeader";
            // 
            // ColumnInputValueTag
            // 
            resources.ApplyResources(this.ColumnInputValueTag, "ColumnInputValueTag");
            this.ColumnInputValueTag.Name = "ColumnInputValueTag";
            // 
            // singleLineMappingEnable
            // 
            resources.ApplyResources(this.singleLineMappingEnable, "singleLineMappingEnable");
            this.singleLineMappingEnable.Name = "singleLineMappingEnable";
            // 
            // DataloggerWizardConfigurationPageForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataloggerWizardConfigurationPageForm";
            this.ShowInTaskbar = false;
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.buttonsLayout.ResumeLayout(false);
            this.buttonsLayout.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.groupBoxConfiguration.ResumeLayout(false);
            this.groupBoxConfiguration.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.groupBoxDiagnostic.ResumeLayout(false);
            this.groupBoxDiagnostic.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupBoxInputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewInputs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.FlowLayoutPanel buttonsLayout;
        private System.Windows.Forms.Button buttonGenerateCode;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox groupBoxConfiguration;
        private System.Windows.Forms.GroupBox groupBoxDiagnostic;
		private System.Windows.Forms.GroupBox groupBoxInputs;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.Label labelStorageMode;
        private System.Windows.Forms.Label labelFileRecords;
        private System.Windows.Forms.Label labelNumberFiles;
        private System.Windows.Forms.Label labelLogMode;
        private System.Windows.Forms.Label labelTriggerBefore;
        private System.Windows.Forms.Label labelTriggerAfter;
        private System.Windows.Forms.Label labelTriggerTag;
        private System.Windows.Forms.Label labelRecordInterval;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label labelDone;
        private System.Windows.Forms.Label labelBusy;
        private System.Windows.Forms.Label labelError;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelCurrentRecords;
        private System.Windows.Forms.Label labelMissedTriggers;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.TextBox textBoxFileRecords;
        private System.Windows.Forms.TextBox textBoxNumberFiles;
        private System.Windows.Forms.TextBox textBoxTriggerBefore;
        private System.Windows.Forms.TextBox textBoxTriggerAfter;
        private System.Windows.Forms.TextBox textBoxRecordInterval;
        private System.Windows.Forms.CheckBox checkBoxCircular;
        private System.Windows.Forms.CheckBox checkBoxCommaDelimiter;
        private System.Windows.Forms.ComboBox comboBoxStorageMode;
        private System.Windows.Forms.ComboBox comboBoxLogMode;
        private System.Windows.Forms.DataGridView dataGridViewInputs;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingTriggerTag;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingDone;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingBusy;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingError;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingStatus;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingCurrentRecord;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingMissedTriggers;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnInputHeader;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnInputValueTag;
        private System.Windows.Forms.Label labelEnable;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl singleLineMappingEnable;
    }
}
