using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.SecurityAgent.UI
{
  partial class ExportImportCertContainerDialog
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportImportCertContainerDialog));
            this._btn_OK = new System.Windows.Forms.Button();
            this._btn_Cancel = new System.Windows.Forms.Button();
            this._tbConfirmPassword = new System.Windows.Forms.TextBox();
            this._tbPassword = new System.Windows.Forms.TextBox();
            this._checkBoxExportable = new System.Windows.Forms.CheckBox();
            this._pictureEye = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureEye)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _btn_OK
            // 
            resources.ApplyResources(this._btn_OK, "_btn_OK");
            this._btn_OK.Name = "_btn_OK";
            this._btn_OK.UseVisualStyleBackColor = true;
            this._btn_OK.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _btn_Cancel
            // 
            this._btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btn_Cancel, "_btn_Cancel");
            this._btn_Cancel.Name = "_btn_Cancel";
            this._btn_Cancel.UseVisualStyleBackColor = true;
            this._btn_Cancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _tbConfirmPassword
            // 
            resources.ApplyResources(this._tbConfirmPassword, "_tbConfirmPassword");
            this._tbConfirmPassword.Name = "_tbConfirmPassword";
            this._tbConfirmPassword.UseSystemPasswordChar = true;
            this._tbConfirmPassword.TextChanged += new System.EventHandler(this.OnPasswordControlTextChanged);
            // 
            // _tbPassword
            // 
            resources.ApplyResources(this._tbPassword, "_tbPassword");
            this._tbPassword.Name = "_tbPassword";
            this._tbPassword.UseSystemPasswordChar = true;
            this._tbPassword.TextChanged += new System.EventHandler(this.OnPasswordControlTextChanged);
            // 
            // _checkBoxExportable
            // 
            resources.ApplyResources(this._checkBoxExportable, "_checkBoxExportable");
            this._checkBoxExportable.Name = "_checkBoxExportable";
            this._checkBoxExportable.UseVisualStyleBackColor = true;
            this._checkBoxExportable.CheckedChanged += new System.EventHandler(this.OnCheckBoxExportable_CheckedChanged);
            // 
            // _pictureEye
            // 
            this._pictureEye.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._pictureEye, "_pictureEye");
            this._pictureEye.Name = "_pictureEye";
            this._pictureEye.TabStop = false;
            this._pictureEye.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnPictureEye_MouseDown);
            this._pictureEye.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnPictureEye_MouseUp);
            // 
            // ExportImportCertContainerDialog
            // 
            this.AcceptButton = this._btn_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btn_Cancel;
            this.Controls.Add(this._pictureEye);
            this.Controls.Add(this._checkBoxExportable);
            this.Controls.Add(label1);
            this.Controls.Add(this._tbConfirmPassword);
            this.Controls.Add(this._tbPassword);
            this.Controls.Add(label2);
            this.Controls.Add(this._btn_Cancel);
            this.Controls.Add(this._btn_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportImportCertContainerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureEye)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
  }
}
