namespace PELTELOR.ElreVia.CFCEditor
{
	partial class LanguageModelDialog
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.CFCEditor.LanguageModelDialog));
			this._declarationsLabel = new System.Windows.Forms.Label();
			this._declarationsTextBox = new System.Windows.Forms.TextBox();
			this._implementationLabel = new System.Windows.Forms.Label();
			this._implementationTextBox = new System.Windows.Forms.TextBox();
			this._closeButton = new System.Windows.Forms.Button();
			this._structuredLanguageModelCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _declarationsLabel
			// 
			resources.ApplyResources(this._declarationsLabel, "_declarationsLabel");
			this._declarationsLabel.Name = "_declarationsLabel";
			// 
			// _declarationsTextBox
			// 
			resources.ApplyResources(this._declarationsTextBox, "_declarationsTextBox");
			this._declarationsTextBox.Name = "_declarationsTextBox";
			this._declarationsTextBox.ReadOnly = true;
			// 
			// _implementationLabel
			// 
			resources.ApplyResources(this._implementationLabel, "_implementationLabel");
			this._implementationLabel.Name = "_implementationLabel";
			// 
			// _implementationTextBox
			// 
			resources.ApplyResources(this._implementationTextBox, "_implementationTextBox");
			this._implementationTextBox.Name = "_implementationTextBox";
			this._implementationTextBox.ReadOnly = true;
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._closeButton.Name = "_closeButton";
			// 
			// _structuredLanguageModelCheckBox
			// 
			resources.ApplyResources(this._structuredLanguageModelCheckBox, "_structuredLanguageModelCheckBox");
			this._structuredLanguageModelCheckBox.Checked = true;
			this._structuredLanguageModelCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this._structuredLanguageModelCheckBox.Name = "_structuredLanguageModelCheckBox";
			this._structuredLanguageModelCheckBox.UseVisualStyleBackColor = true;
			this._structuredLanguageModelCheckBox.CheckedChanged += new System.EventHandler(this._structuredLanguageModelCheckBox_CheckedChanged);
			// 
			// LanguageModelDialog
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._structuredLanguageModelCheckBox);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._implementationTextBox);
			this.Controls.Add(this._implementationLabel);
			this.Controls.Add(this._declarationsTextBox);
			this.Controls.Add(this._declarationsLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LanguageModelDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label _declarationsLabel;
		private System.Windows.Forms.TextBox _declarationsTextBox;
		private System.Windows.Forms.Label _implementationLabel;
		private System.Windows.Forms.TextBox _implementationTextBox;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.CheckBox _structuredLanguageModelCheckBox;





	}
}
