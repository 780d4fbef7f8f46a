namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages
{
	partial class PDOPage: EditorPageBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDOPage));
			this._pdoView = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO.PDOSplitView();
			this.SuspendLayout();
			// 
			// _pdoView
			// 
			resources.ApplyResources(this._pdoView, "_pdoView");
			this._pdoView.Name = "_pdoView";
			// 
			// PDOPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._pdoView);
			resources.ApplyResources(this, "$this");
			this.Name = "PDOPage";
			this.ResumeLayout(false);

		}

		#endregion

        private Controls.PDO.PDOSplitView _pdoView;
    }
}
