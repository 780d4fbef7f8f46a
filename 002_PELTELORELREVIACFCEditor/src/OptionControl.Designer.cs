namespace PELTELOR.ElreVia.CFCEditor
{
	
	
	public partial class OptionControl
	{
		System.ComponentModel.IContainer components;
		System.Windows.Forms.CheckBox _enableAutoConnectCheckBox;
		System.Windows.Forms.TabControl _tabControl;
		System.Windows.Forms.TabPage tabPageGeneral;
		System.Windows.Forms.TabPage tabPagePrint;
		System.Windows.Forms.GroupBox groupBox1;
		PELTELOR.ElreVia.Controls.Controls.IconComboBox _fitMethodIconComboBox;
		System.Windows.Forms.Label _fitMethodLabel;
		System.Windows.Forms.Label _lbScale;
		CustomNumericUpDown _numericScale;
		System.Windows.Forms.FontDialog _fontDialog;
		System.Windows.Forms.TabPage tabPageView;
		System.Windows.Forms.Button _fontButton;
		System.Windows.Forms.Label _fontLabel;
		System.Windows.Forms.Button _btnEditLineColors;
		System.Windows.Forms.CheckBox _displayGridPointsCheckBox;
		System.Windows.Forms.CheckBox _showBoxIconCheckBox;
		System.Windows.Forms.TabPage tabPageMonitoring;
		System.Windows.Forms.Label _labelStringLengthUnit;
		System.Windows.Forms.Label _labelDigitsUnit;
		System.Windows.Forms.NumericUpDown _numericUpDownStringLength;
		System.Windows.Forms.NumericUpDown _numericUpDownDigits;
		System.Windows.Forms.Label _labelStringLengthDesc;
		System.Windows.Forms.Label _labelDigitsDesc;
		private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));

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
			System.Windows.Forms.Label label1;
			this._enableAutoConnectCheckBox = new System.Windows.Forms.CheckBox();
			this._tabControl = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.tabPageView = new System.Windows.Forms.TabPage();
			this._showBoxIconCheckBox = new System.Windows.Forms.CheckBox();
			this._fontButton = new System.Windows.Forms.Button();
			this._fontLabel = new System.Windows.Forms.Label();
			this._btnEditLineColors = new System.Windows.Forms.Button();
			this._displayGridPointsCheckBox = new System.Windows.Forms.CheckBox();
			this.tabPagePrint = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._numericScale = new PELTELOR.ElreVia.CFCEditor.CustomNumericUpDown();
			this._lbScale = new System.Windows.Forms.Label();
			this._fitMethodIconComboBox = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this._fitMethodLabel = new System.Windows.Forms.Label();
			this.tabPageMonitoring = new System.Windows.Forms.TabPage();
			this._labelStringLengthUnit = new System.Windows.Forms.Label();
			this._labelDigitsUnit = new System.Windows.Forms.Label();
			this._numericUpDownStringLength = new System.Windows.Forms.NumericUpDown();
			this._numericUpDownDigits = new System.Windows.Forms.NumericUpDown();
			this._labelStringLengthDesc = new System.Windows.Forms.Label();
			this._labelDigitsDesc = new System.Windows.Forms.Label();
			this._fontDialog = new System.Windows.Forms.FontDialog();
			label1 = new System.Windows.Forms.Label();
			this._tabControl.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageView.SuspendLayout();
			this.tabPagePrint.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this._numericScale.BeginInit();
			this.tabPageMonitoring.SuspendLayout();
			this._numericUpDownStringLength.BeginInit();
			this._numericUpDownDigits.BeginInit();
			this.SuspendLayout();
			
			//label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			
			//_enableAutoConnectCheckBox
			resources.ApplyResources(this._enableAutoConnectCheckBox, "_enableAutoConnectCheckBox");
			this._enableAutoConnectCheckBox.Name = "_enableAutoConnectCheckBox";
			this._enableAutoConnectCheckBox.UseVisualStyleBackColor = true;
			this._enableAutoConnectCheckBox.CheckedChanged +=  new System.EventHandler(this._enableAutoConnectCheckBox_CheckedChanged);
			
			//_tabControl
			this._tabControl.Controls.Add(this.tabPageGeneral);
			this._tabControl.Controls.Add(this.tabPageView);
			this._tabControl.Controls.Add(this.tabPagePrint);
			this._tabControl.Controls.Add(this.tabPageMonitoring);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			
			//tabPageGeneral
			this.tabPageGeneral.Controls.Add(label1);
			this.tabPageGeneral.Controls.Add(this._enableAutoConnectCheckBox);
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			
			//tabPageView
			this.tabPageView.Controls.Add(this._showBoxIconCheckBox);
			this.tabPageView.Controls.Add(this._fontButton);
			this.tabPageView.Controls.Add(this._fontLabel);
			this.tabPageView.Controls.Add(this._btnEditLineColors);
			this.tabPageView.Controls.Add(this._displayGridPointsCheckBox);
			resources.ApplyResources(this.tabPageView, "tabPageView");
			this.tabPageView.Name = "tabPageView";
			this.tabPageView.UseVisualStyleBackColor = true;
			
			//_showBoxIconCheckBox
			resources.ApplyResources(this._showBoxIconCheckBox, "_showBoxIconCheckBox");
			this._showBoxIconCheckBox.Name = "_showBoxIconCheckBox";
			this._showBoxIconCheckBox.UseVisualStyleBackColor = true;
			this._showBoxIconCheckBox.CheckedChanged +=  new System.EventHandler(this._showBoxIconCheckBox_CheckedChanged);
			
			//_fontButton
			this._fontButton.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._fontButton, "_fontButton");
			this._fontButton.ForeColor = System.Drawing.Color.Black;
			this._fontButton.Name = "_fontButton";
			this._fontButton.UseVisualStyleBackColor = false;
			this._fontButton.Click +=  new System.EventHandler(this._fontButton_Click);
			
			//_fontLabel
			resources.ApplyResources(this._fontLabel, "_fontLabel");
			this._fontLabel.Name = "_fontLabel";
			
			//_btnEditLineColors
			resources.ApplyResources(this._btnEditLineColors, "_btnEditLineColors");
			this._btnEditLineColors.Name = "_btnEditLineColors";
			this._btnEditLineColors.UseVisualStyleBackColor = true;
			this._btnEditLineColors.Click +=  new System.EventHandler(this._btnEditLineColors_Click);
			
			//_displayGridPointsCheckBox
			resources.ApplyResources(this._displayGridPointsCheckBox, "_displayGridPointsCheckBox");
			this._displayGridPointsCheckBox.Name = "_displayGridPointsCheckBox";
			this._displayGridPointsCheckBox.UseVisualStyleBackColor = true;
			
			//tabPagePrint
			this.tabPagePrint.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.tabPagePrint, "tabPagePrint");
			this.tabPagePrint.Name = "tabPagePrint";
			this.tabPagePrint.UseVisualStyleBackColor = true;
			
			//groupBox1
			this.groupBox1.Controls.Add(this._numericScale);
			this.groupBox1.Controls.Add(this._lbScale);
			this.groupBox1.Controls.Add(this._fitMethodIconComboBox);
			this.groupBox1.Controls.Add(this._fitMethodLabel);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			
			//_numericScale
			this._numericScale.AdditionalUnit = "%";
			this._numericScale.Increment = new decimal(new int[] {
									5,
									0,
									0,
									0});
			resources.ApplyResources(this._numericScale, "_numericScale");
			this._numericScale.Maximum = new decimal(new int[] {
									200,
									0,
									0,
									0});
			this._numericScale.Minimum = new decimal(new int[] {
									20,
									0,
									0,
									0});
			this._numericScale.Name = "_numericScale";
			this._numericScale.Value = new decimal(new int[] {
									100,
									0,
									0,
									0});
			
			//_lbScale
			resources.ApplyResources(this._lbScale, "_lbScale");
			this._lbScale.Name = "_lbScale";
			
			//_fitMethodIconComboBox
			this._fitMethodIconComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._fitMethodIconComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._fitMethodIconComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._fitMethodIconComboBox, "_fitMethodIconComboBox");
			this._fitMethodIconComboBox.Name = "_fitMethodIconComboBox";
			
			//_fitMethodLabel
			resources.ApplyResources(this._fitMethodLabel, "_fitMethodLabel");
			this._fitMethodLabel.Name = "_fitMethodLabel";
			
			//tabPageMonitoring
			this.tabPageMonitoring.Controls.Add(this._labelStringLengthUnit);
			this.tabPageMonitoring.Controls.Add(this._labelDigitsUnit);
			this.tabPageMonitoring.Controls.Add(this._numericUpDownStringLength);
			this.tabPageMonitoring.Controls.Add(this._numericUpDownDigits);
			this.tabPageMonitoring.Controls.Add(this._labelStringLengthDesc);
			this.tabPageMonitoring.Controls.Add(this._labelDigitsDesc);
			resources.ApplyResources(this.tabPageMonitoring, "tabPageMonitoring");
			this.tabPageMonitoring.Name = "tabPageMonitoring";
			this.tabPageMonitoring.UseVisualStyleBackColor = true;

			//_labelStringLengthUnit
			resources.ApplyResources(this._labelStringLengthUnit, "_labelStringLengthUnit");
			this._labelStringLengthUnit.Name = "_labelStringLengthUnit";
			
			//_labelDigitsUnit
			resources.ApplyResources(this._labelDigitsUnit, "_labelDigitsUnit");
			this._labelDigitsUnit.Name = "_labelDigitsUnit";

			//_numericUpDownStringLength
			resources.ApplyResources(this._numericUpDownStringLength, "_numericUpDownStringLength");
            this._numericUpDownStringLength.Maximum = new decimal(new int[] {
									80,
									0,
									0,
									0});
			this._numericUpDownStringLength.Name = "_numericUpDownStringLength";
			
			//_numericUpDownDigits
			resources.ApplyResources(this._numericUpDownDigits, "_numericUpDownDigits");
            this._numericUpDownDigits.Maximum = new decimal(new int[] {
									20,
									0,
									0,
									0});
            this._numericUpDownDigits.Minimum = new decimal(new int[] {
									1,
									0,
									0,
									0});
			this._numericUpDownDigits.Name = "_numericUpDownDigits";
			this._numericUpDownDigits.Value = new decimal(new int[] {
									1,
									0,
									0,
									0});
			
			//_labelStringLengthDesc
			resources.ApplyResources(this._labelStringLengthDesc, "_labelStringLengthDesc");
			this._labelStringLengthDesc.Name = "_labelStringLengthDesc";
			
			//_labelDigitsDesc
			resources.ApplyResources(this._labelDigitsDesc, "_labelDigitsDesc");
			this._labelDigitsDesc.Name = "_labelDigitsDesc";
			
			//_fontDialog
			this._fontDialog.ShowColor = true;
			this._fontDialog.ShowEffects = false;
			
			//$this
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tabControl);
			this.Name = "OptionControl";
			this._tabControl.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.tabPageView.ResumeLayout(false);
			this.tabPageView.PerformLayout();
			this.tabPagePrint.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this._numericScale.EndInit();
			this.tabPageMonitoring.ResumeLayout(false);
			this.tabPageMonitoring.PerformLayout();
			this._numericUpDownStringLength.EndInit();
			this._numericUpDownDigits.EndInit();
			this.ResumeLayout(false);
		}
	}
}
