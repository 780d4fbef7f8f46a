namespace HartWizard
{
	partial class HartWizardPageControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.GroupBox groupBoxIoType;
		private System.Windows.Forms.RadioButton radioButtonLocal;
		private System.Windows.Forms.RadioButton radioButtonProfibus;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.groupBoxIoType = new System.Windows.Forms.GroupBox();
			this.radioButtonLocal = new System.Windows.Forms.RadioButton();
			this.radioButtonProfibus = new System.Windows.Forms.RadioButton();
			this.groupBoxIoType.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(4, 15);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(35, 13);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(3, 31);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(237, 20);
			this.textBoxName.TabIndex = 1;
			// 
			// groupBoxIoType
			// 
			this.groupBoxIoType.Controls.Add(this.radioButtonLocal);
			this.groupBoxIoType.Controls.Add(this.radioButtonProfibus);
			this.groupBoxIoType.Location = new System.Drawing.Point(3, 63);
			this.groupBoxIoType.Name = "groupBoxIoType";
			this.groupBoxIoType.Size = new System.Drawing.Size(237, 70);
			this.groupBoxIoType.TabIndex = 2;
			this.groupBoxIoType.TabStop = false;
			this.groupBoxIoType.Text = "HART Modules";
			// 
			// radioButtonLocal
			// 
			this.radioButtonLocal.AutoSize = true;
			this.radioButtonLocal.Checked = true;
			this.radioButtonLocal.Location = new System.Drawing.Point(10, 20);
			this.radioButtonLocal.Name = "radioButtonLocal";
			this.radioButtonLocal.Size = new System.Drawing.Size(70, 17);
			this.radioButtonLocal.TabIndex = 0;
			this.radioButtonLocal.TabStop = true;
			this.radioButtonLocal.Text = "Local Bus";
			this.radioButtonLocal.UseVisualStyleBackColor = true;
			// 
			// radioButtonProfibus
			// 
			this.radioButtonProfibus.AutoSize = true;
			this.radioButtonProfibus.Location = new System.Drawing.Point(10, 43);
			this.radioButtonProfibus.Name = "radioButtonProfibus";
			this.radioButtonProfibus.Size = new System.Drawing.Size(75, 17);
			this.radioButtonProfibus.TabIndex = 1;
			this.radioButtonProfibus.Text = "PROFIBUS";
			this.radioButtonProfibus.UseVisualStyleBackColor = true;
			// 
			// HartWizardPageControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.groupBoxIoType);
			this.Name = "HartWizardPageControl";
			this.Size = new System.Drawing.Size(243, 290);
			this.groupBoxIoType.ResumeLayout(false);
			this.groupBoxIoType.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
