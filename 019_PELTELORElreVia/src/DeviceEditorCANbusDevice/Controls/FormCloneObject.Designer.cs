using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.CANopenCommon.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    partial class FormCloneObject
    {
        private IContainer components;
        private NumericUpDown _numStartIndex;
        private NumericUpDown _numCount;
        private Label label1;
        private Label label2;
        private Button _btOK;
        private Button _btCancel;
        private Label label3;
        private ExtendedErrorProvider _ErrorProvider;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCloneObject));
            this._numStartIndex = new NumericUpDown();
            this._numCount = new NumericUpDown();
            this.label1 = new Label();
            this.label2 = new Label();
            this._btOK = new Button();
            this._btCancel = new Button();
            this.label3 = new Label();
            this._ErrorProvider = new ExtendedErrorProvider();
            ((ISupportInitialize)(this._numStartIndex)).BeginInit();
            ((ISupportInitialize)(this._numCount)).BeginInit();
            ((ISupportInitialize)(this._ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _numStartIndex
            // 
            this._numStartIndex.Hexadecimal = true;
            resources.ApplyResources(this._numStartIndex, "_numStartIndex");
            this._numStartIndex.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this._numStartIndex.Name = "_numStartIndex";
            // 
            // _numCount
            // 
            resources.ApplyResources(this._numCount, "_numCount");
            this._numCount.Maximum = new decimal(new int[] { 65536, 0, 0, 0 });
            this._numCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.Name = "_numCount";
            this._numCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _ErrorProvider
            // 
            this._ErrorProvider.AssociatedControl = this._btOK;
            this._ErrorProvider.ContainerControl = this;
            this._ErrorProvider.WarningIcon = ((System.Drawing.Icon)(resources.GetObject("_ErrorProvider.WarningIcon")));
            // 
            // FormCloneObject
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._numCount);
            this.Controls.Add(this._numStartIndex);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCloneObject";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)(this._numStartIndex)).EndInit();
            ((ISupportInitialize)(this._numCount)).EndInit();
            ((ISupportInitialize)(this._ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
