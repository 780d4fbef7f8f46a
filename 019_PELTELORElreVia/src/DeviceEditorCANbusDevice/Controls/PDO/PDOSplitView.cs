/*
 * Lays out two PDO editors in a split container, each inside its own group box. The first panel
 * holds RPDOEditor and the second holds TPDOEditor. Sizes, positions and texts come from the
 * resource file through ApplyResources. Both editors start with node id 0, no PDO info and editing
 * allowed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
    public class PDOSplitView : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;

        #region Construction
        public PDOSplitView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties
        public PDOEditorControl TPDOEditor { get; private set; }
    
        public PDOEditorControl RPDOEditor { get; private set; }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDOSplitView));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.RPDOEditor = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO.PDOEditorControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.TPDOEditor = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO.PDOEditorControl();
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
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.RPDOEditor);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // RPDOEditor
            // 
            resources.ApplyResources(this.RPDOEditor, "_RPDOEditor");
            this.RPDOEditor.Name = "_RPDOEditor";
            this.RPDOEditor.NodeID = ((uint)(0u));
            this.RPDOEditor.PDOInfo = null;
            this.RPDOEditor.ReadOnly = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.TPDOEditor);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // TPDOEditor
            // 
            resources.ApplyResources(this.TPDOEditor, "_TPDOEditor");
            this.TPDOEditor.Name = "_TPDOEditor";
            this.TPDOEditor.NodeID = ((uint)(0u));
            this.TPDOEditor.PDOInfo = null;
            this.TPDOEditor.PDOType = PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages.PdoType.TPDO;
            this.TPDOEditor.ReadOnly = false;
            // 
            // PDOSplitView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "PDOSplitView";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
