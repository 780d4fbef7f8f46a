namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	partial class RemoteDeviceSRDOPage
	{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceSRDOPage));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._RSRDOEditor = new PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls.SRDOEditorControl();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._TSRDOEditor = new PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls.SRDOEditorControl();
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
			this._RSRDOEditor.SRDOType = PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SrdoType.RX;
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
			this._TSRDOEditor.SRDOType = PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SrdoType.TX;
			// 
			// RemoteDeviceSRDOPage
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

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private Safety.Controls.SRDOEditorControl _TSRDOEditor;
		private Safety.Controls.SRDOEditorControl _RSRDOEditor;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
	}
}
