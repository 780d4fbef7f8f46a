namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	partial class RemoteDevicePDOPage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDevicePDOPage));
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this._AutoConfigPanel = new System.Windows.Forms.Panel();
			this._PDOView = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.PDOSplitView();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this._AutoConfigPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Strings._109_AllAnnotations_Info_24x24_72;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// _AutoConfigPanel
			// 
			resources.ApplyResources(this._AutoConfigPanel, "_AutoConfigPanel");
			this._AutoConfigPanel.Controls.Add(this.label1);
			this._AutoConfigPanel.Controls.Add(this.pictureBox1);
			this._AutoConfigPanel.Name = "_AutoConfigPanel";
			// 
			// _PDOView
			// 
			resources.ApplyResources(this._PDOView, "_PDOView");
			this._PDOView.Name = "_PDOView";
			// 
			// RemoteDevicePDOPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._PDOView);
			this.Controls.Add(this._AutoConfigPanel);
			this.Name = "RemoteDevicePDOPage";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this._AutoConfigPanel.ResumeLayout(false);
			this._AutoConfigPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel _AutoConfigPanel;
		private DeviceEditorCANbus.Controls.PDOSplitView _PDOView;
	}
}
