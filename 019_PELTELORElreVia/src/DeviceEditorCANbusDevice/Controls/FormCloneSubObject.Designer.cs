using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.CANopenCommon.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    partial class FormCloneSubObject
    {
        private IContainer components;
        private Button _btCancel;
        private Button _btOK;
        private Label label2;
        private Label label1;
        private NumericUpDown _numCount;
        private NumericUpDown _numStartSubIndex;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCloneSubObject));
            this._btCancel = new Button();
            this._btOK = new Button();
            this.label2 = new Label();
            this.label1 = new Label();
            this._numCount = new NumericUpDown();
            this._numStartSubIndex = new NumericUpDown();
            this.label3 = new Label();
            this._ErrorProvider = new ExtendedErrorProvider();
            ((ISupportInitialize)(this._numCount)).BeginInit();
            ((ISupportInitialize)(this._numStartSubIndex)).BeginInit();
            ((ISupportInitialize)(this._ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numCount
            // 
            this._numCount.Hexadecimal = true;
            resources.ApplyResources(this._numCount, "_numCount");
            this._numCount.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this._numCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.Name = "_numCount";
            this._numCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _numStartSubIndex
            // 
            this._numStartSubIndex.Hexadecimal = true;
            resources.ApplyResources(this._numStartSubIndex, "_numStartSubIndex");
            this._numStartSubIndex.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this._numStartSubIndex.Name = "_numStartSubIndex";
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
            // FormCloneSubObject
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
            this.Controls.Add(this._numStartSubIndex);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCloneSubObject";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)(this._numCount)).EndInit();
            ((ISupportInitialize)(this._numStartSubIndex)).EndInit();
            ((ISupportInitialize)(this._ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
