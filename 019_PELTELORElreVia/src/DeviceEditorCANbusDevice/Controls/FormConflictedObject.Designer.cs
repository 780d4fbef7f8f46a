using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    partial class FormConflictedObject
    {
        private IContainer components;
        private Button _btYes;
        private Button _btNo;
        private Label _lbMessageLabel;
        private CheckBox _chkApplyToAll;
        private PictureBox _icon;
        private Panel panel1;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormConflictedObject));
            this._btYes = new Button();
            this._btNo = new Button();
            this._lbMessageLabel = new Label();
            this._chkApplyToAll = new CheckBox();
            this._icon = new PictureBox();
            this.panel1 = new Panel();
            ((ISupportInitialize)(this._icon)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btYes
            // 
            resources.ApplyResources(this._btYes, "_btYes");
            this._btYes.DialogResult = DialogResult.Yes;
            this._btYes.Name = "_btYes";
            this._btYes.UseVisualStyleBackColor = true;
            // 
            // _btNo
            // 
            resources.ApplyResources(this._btNo, "_btNo");
            this._btNo.DialogResult = DialogResult.No;
            this._btNo.Name = "_btNo";
            this._btNo.UseVisualStyleBackColor = true;
            // 
            // _lbMessageLabel
            // 
            resources.ApplyResources(this._lbMessageLabel, "_lbMessageLabel");
            this._lbMessageLabel.Name = "_lbMessageLabel";
            // 
            // _chkApplyToAll
            // 
            resources.ApplyResources(this._chkApplyToAll, "_chkApplyToAll");
            this._chkApplyToAll.Name = "_chkApplyToAll";
            this._chkApplyToAll.UseVisualStyleBackColor = true;
            // 
            // _icon
            // 
            resources.ApplyResources(this._icon, "_icon");
            this._icon.Name = "_icon";
            this._icon.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = SystemColors.Window;
            this.panel1.Controls.Add(this._lbMessageLabel);
            this.panel1.Controls.Add(this._icon);
            this.panel1.Name = "panel1";
            // 
            // FormConflictedObject
            // 
            this.AcceptButton = this._btYes;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._chkApplyToAll);
            this.Controls.Add(this._btNo);
            this.Controls.Add(this._btYes);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConflictedObject";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)(this._icon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
