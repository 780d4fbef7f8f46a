namespace PELTELOR.ElreVia.CFCEditor
{
	
	
	public partial class NotifyExecutionOrderControl
	{
		System.ComponentModel.IContainer components;
		System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		System.Windows.Forms.Label _lbInfoText;
		System.Windows.Forms.Button _btnActivate;
		System.Windows.Forms.LinkLabel _lnkHelp;
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifyExecutionOrderControl));

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize component
		/// </summary>
		private void InitializeComponent()
		{			
			this._lbInfoText = new System.Windows.Forms.Label();
			this._btnActivate = new System.Windows.Forms.Button();
			this._lnkHelp = new System.Windows.Forms.LinkLabel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			
			//_lbInfoText
			resources.ApplyResources(this._lbInfoText, "_lbInfoText");
			this._lbInfoText.Name = "_lbInfoText";
			
			//_btnActivate
			resources.ApplyResources(this._btnActivate, "_btnActivate");
			this._btnActivate.Name = "_btnActivate";
			this._btnActivate.UseVisualStyleBackColor = true;
			this._btnActivate.Click +=  new System.EventHandler(this.OnBtnActivateClick);
			
			//_lnkHelp
			resources.ApplyResources(this._lnkHelp, "_lnkHelp");
			this._lnkHelp.Name = "_lnkHelp";
			this._lnkHelp.TabStop = true;
			this._lnkHelp.LinkClicked +=  new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLnkHelpLinkClicked);
			
			//tableLayoutPanel1
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._btnActivate,1,0);
			this.tableLayoutPanel1.Controls.Add(this._lnkHelp,4,0);
			this.tableLayoutPanel1.Controls.Add(this._lbInfoText,0,0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			
			//$this
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.LemonChiffon;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "NotifyExecutionOrderControl";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
