using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.EditorPages
{
    partial class SRDOPage
    {
        private System.ComponentModel.IContainer components = null;

        private SplitContainer splitContainer1;
        private Controls.SRDOEditorControl _TSRDOEditor;
        private Controls.SRDOEditorControl _RSRDOEditor;
        private GroupBox groupBox1;
        private GroupBox groupBox2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._RSRDOEditor = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls.SRDOEditorControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._TSRDOEditor = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls.SRDOEditorControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._RSRDOEditor);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _RSRDOEditor
            // 
            resources.ApplyResources(this._RSRDOEditor, "_RSRDOEditor");
            this._RSRDOEditor.Name = "_RSRDOEditor";
            this._RSRDOEditor.ReadOnly = false;
            this._RSRDOEditor.SRDOType = InformationDirection.RX;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._TSRDOEditor);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _TSRDOEditor
            // 
            resources.ApplyResources(this._TSRDOEditor, "_TSRDOEditor");
            this._TSRDOEditor.Name = "_TSRDOEditor";
            this._TSRDOEditor.ReadOnly = false;
            this._TSRDOEditor.SRDOType = InformationDirection.TX;
            // 
            // SRDOPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this, "$this");
            this.Name = "RemoteDeviceSRDOPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
