namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    partial class UnitTestGeneratorDialog
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxOutPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxJiraPunkt = new System.Windows.Forms.TextBox();
            this.textBoxTestCategories = new System.Windows.Forms.TextBox();
            this.textBoxTestName = new System.Windows.Forms.TextBox();
            this.textBoxTestDescription = new System.Windows.Forms.TextBox();
            this.numericUpDownErrors = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownWarnings = new System.Windows.Forms.NumericUpDown();
            this.goButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.comboBoxLibrary = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.radioButtonPrecompile = new System.Windows.Forms.RadioButton();
            this.radioButtonCompile = new System.Windows.Forms.RadioButton();
            this.comboBoxFreezeSignature = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWarnings)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxOutPath
            // 
            this.textBoxOutPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxOutPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.textBoxOutPath.Location = new System.Drawing.Point(169, 6);
            this.textBoxOutPath.Name = "textBoxOutPath";
            this.textBoxOutPath.Size = new System.Drawing.Size(389, 20);
            this.textBoxOutPath.TabIndex = 0;
            this.textBoxOutPath.Text = "%SystemDrive%%HOMEPATH%\\Desktop\\LMMUnitTestGenerator";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(76, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Output Directory";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(101, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Test Name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(90, 61);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(73, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Test Category";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(79, 87);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(84, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Test Description";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(109, 151);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Jira Punkt";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(36, 202);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "# of Warnings (-1 for any)";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(54, 176);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(109, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "# of Errors (-1 for any)";
            // 
            // textBoxJiraPunkt
            // 
            this.textBoxJiraPunkt.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxJiraPunkt.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxJiraPunkt.Location = new System.Drawing.Point(170, 148);
            this.textBoxJiraPunkt.Name = "textBoxJiraPunkt";
            this.textBoxJiraPunkt.Size = new System.Drawing.Size(388, 20);
            this.textBoxJiraPunkt.TabIndex = 5;
            // 
            // textBoxTestCategories
            // 
            this.textBoxTestCategories.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxTestCategories.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxTestCategories.Location = new System.Drawing.Point(169, 58);
            this.textBoxTestCategories.Name = "textBoxTestCategories";
            this.textBoxTestCategories.Size = new System.Drawing.Size(389, 20);
            this.textBoxTestCategories.TabIndex = 2;
            // 
            // textBoxTestName
            // 
            this.textBoxTestName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxTestName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxTestName.Location = new System.Drawing.Point(169, 32);
            this.textBoxTestName.Name = "textBoxTestName";
            this.textBoxTestName.Size = new System.Drawing.Size(389, 20);
            this.textBoxTestName.TabIndex = 1;
            // 
            // textBoxTestDescription
            // 
            this.textBoxTestDescription.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxTestDescription.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxTestDescription.Location = new System.Drawing.Point(170, 87);
            this.textBoxTestDescription.Multiline = true;
            this.textBoxTestDescription.Name = "textBoxTestDescription";
            this.textBoxTestDescription.Size = new System.Drawing.Size(388, 55);
            this.textBoxTestDescription.TabIndex = 3;
            // 
            // numericUpDownErrors
            // 
            this.numericUpDownErrors.Location = new System.Drawing.Point(170, 174);
            this.numericUpDownErrors.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownErrors.Name = "numericUpDownErrors";
            this.numericUpDownErrors.Size = new System.Drawing.Size(388, 20);
            this.numericUpDownErrors.TabIndex = 6;
            // 
            // numericUpDownWarnings
            // 
            this.numericUpDownWarnings.Location = new System.Drawing.Point(170, 200);
            this.numericUpDownWarnings.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownWarnings.Name = "numericUpDownWarnings";
            this.numericUpDownWarnings.Size = new System.Drawing.Size(388, 20);
            this.numericUpDownWarnings.TabIndex = 7;
            // 
            // goButton
            // 
            this.goButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.goButton.Location = new System.Drawing.Point(484, 278);
            this.goButton.Name = "goButton";
            this.goButton.Size = new System.Drawing.Size(75, 23);
            this.goButton.TabIndex = 12;
            this.goButton.Text = "Go!!!";
            this.goButton.UseVisualStyleBackColor = true;
            this.goButton.Click += new System.EventHandler(this.goButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(403, 278);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // comboBoxLibrary
            // 
            this.comboBoxLibrary.FormattingEnabled = true;
            this.comboBoxLibrary.Location = new System.Drawing.Point(170, 227);
            this.comboBoxLibrary.Name = "comboBoxLibrary";
            this.comboBoxLibrary.Size = new System.Drawing.Size(388, 21);
            this.comboBoxLibrary.TabIndex = 8;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(82, 230);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(81, 13);
            this.label9.TabIndex = 12;
            this.label9.Text = "Library To Load";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(9, 254);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(154, 13);
            this.label10.TabIndex = 13;
            this.label10.Text = "Freeze Parse Tree of Signature";
            // 
            // radioButtonPrecompile
            // 
            this.radioButtonPrecompile.AutoSize = true;
            this.radioButtonPrecompile.Location = new System.Drawing.Point(170, 252);
            this.radioButtonPrecompile.Name = "radioButtonPrecompile";
            this.radioButtonPrecompile.Size = new System.Drawing.Size(77, 17);
            this.radioButtonPrecompile.TabIndex = 9;
            this.radioButtonPrecompile.TabStop = true;
            this.radioButtonPrecompile.Text = "Precompile";
            this.radioButtonPrecompile.UseVisualStyleBackColor = true;
            // 
            // radioButtonCompile
            // 
            this.radioButtonCompile.AutoSize = true;
            this.radioButtonCompile.Checked = true;
            this.radioButtonCompile.Location = new System.Drawing.Point(253, 252);
            this.radioButtonCompile.Name = "radioButtonCompile";
            this.radioButtonCompile.Size = new System.Drawing.Size(62, 17);
            this.radioButtonCompile.TabIndex = 10;
            this.radioButtonCompile.TabStop = true;
            this.radioButtonCompile.Text = "Compile";
            this.radioButtonCompile.UseVisualStyleBackColor = true;
            this.radioButtonCompile.CheckedChanged += new System.EventHandler(this.radioButtonCompile_CheckedChanged);
            // 
            // comboBoxFreezeSignature
            // 
            this.comboBoxFreezeSignature.FormattingEnabled = true;
            this.comboBoxFreezeSignature.Location = new System.Drawing.Point(426, 251);
            this.comboBoxFreezeSignature.Name = "comboBoxFreezeSignature";
            this.comboBoxFreezeSignature.Size = new System.Drawing.Size(132, 21);
            this.comboBoxFreezeSignature.TabIndex = 11;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(321, 254);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(99, 13);
            this.label11.TabIndex = 18;
            this.label11.Text = "Signature to freeze:";
            // 
            // UnitTestGeneratorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(570, 315);
            this.ControlBox = false;
            this.Controls.Add(this.label11);
            this.Controls.Add(this.comboBoxFreezeSignature);
            this.Controls.Add(this.radioButtonCompile);
            this.Controls.Add(this.radioButtonPrecompile);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.comboBoxLibrary);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.goButton);
            this.Controls.Add(this.numericUpDownWarnings);
            this.Controls.Add(this.numericUpDownErrors);
            this.Controls.Add(this.textBoxTestDescription);
            this.Controls.Add(this.textBoxTestName);
            this.Controls.Add(this.textBoxTestCategories);
            this.Controls.Add(this.textBoxJiraPunkt);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxOutPath);
            this.Name = "UnitTestGeneratorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "UnitTestGeneratorDialog";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWarnings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxOutPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxJiraPunkt;
        private System.Windows.Forms.TextBox textBoxTestCategories;
        private System.Windows.Forms.TextBox textBoxTestName;
        private System.Windows.Forms.TextBox textBoxTestDescription;
        private System.Windows.Forms.NumericUpDown numericUpDownErrors;
        private System.Windows.Forms.NumericUpDown numericUpDownWarnings;
        private System.Windows.Forms.Button goButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ComboBox comboBoxLibrary;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.RadioButton radioButtonPrecompile;
        private System.Windows.Forms.RadioButton radioButtonCompile;
        private System.Windows.Forms.ComboBox comboBoxFreezeSignature;
        private System.Windows.Forms.Label label11;



    }
}
