/*
 * Modal dialog that asks for a start address and an area size. The OK button stays disabled while
 * either text box is empty, and the size box accepts only digit and control keys as they are
 * typed. Pressing OK parses the trimmed start address with the language model scanner and parser.
 * The dialog closes with OK only if the result is an address expression. Otherwise it shows an
 * error and selects the address text for correction. Callers then read StartAddress and AreaSize.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
	public class RegisterAddressesDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button _okButton;
        private Button _cancelButton;
        private Label _sizeLabel;
        private TextBox _addressStartTextBox;
        private Label _addressStartLabel;
        private TextBox _sizeTextBox;

        public RegisterAddressesDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            _okButton.Enabled = false;
        }
        public RegisterAddressesDialog(string stStartAddress, long nSize)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // InitializeComponent has already wired TextChanged, so the two assignments below
            // re-run OnTextBoxTextChanged. OK ends up enabled when both values are non-empty.
            _okButton.Enabled = false;
            _addressStartTextBox.Text = stStartAddress;
            _sizeTextBox.Text = nSize.ToString();
        }

        /// <summary>
        /// Returns the raw text, untrimmed, although OnOKButtonClick trims it before parsing.
        /// </summary>
        internal string StartAddress
        {
            get
            {
                return _addressStartTextBox.Text;
            }
            set
            {
                _addressStartTextBox.Text = value;
            }
		}

		/// <summary>
		/// Falls back to 0 for empty text or for text that is not a valid long, such as a value
		/// beyond the long range. Text "4096" returns 4096.
		/// </summary>
		internal long AreaSize
		{
			get
			{
				if(_sizeTextBox.Text != string.Empty)
				{
					long lzSize;
					if(long.TryParse(_sizeTextBox.Text, out lzSize))
					{
						return lzSize;
					}
				}
				return 0;
			}
			set
			{
				_sizeTextBox.Text = value.ToString();
			}
        }


        #region eventhandlers

        /// <summary>
        /// Shared by both text boxes: OK is enabled only when neither box is empty.
        /// </summary>
        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_addressStartTextBox.Text != string.Empty && _sizeTextBox.Text != string.Empty)
            {
                _okButton.Enabled = true;
            }
            else
            {
                _okButton.Enabled = false;
            }
        }

        /// <summary>
        /// When parsing fails, DialogResult is left unset, so the form stays open with the address
        /// selected for the user to edit.
        /// </summary>
        private void OnOKButtonClick(object sender, EventArgs e)
        {
            PELTELOR.ElreVia.Core.LanguageModel.IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(_addressStartTextBox.Text.Trim(), false, false, false, false);
            PELTELOR.ElreVia.Core.LanguageModel.IParser2 pParser = APEnvironment.LanguageModelMgr.CreateParser(pScanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser2;
            PELTELOR.ElreVia.Core.LanguageModel.IExpression pExpression = pParser.ParseExpression();
            if (!(pExpression is PELTELOR.ElreVia.Core.LanguageModel.IAddressExpression))
            {
                PELTELOR.ElreVia.Core.IEngine pEngine = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine);
                pEngine.MessageService.Error(string.Format(PELTELOR.ElreVia.Redundancy.Properties.Resources.ErrorInvalidAddress, _addressStartTextBox.Text.Trim()));
                _addressStartTextBox.Focus();
                _addressStartTextBox.SelectAll();
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Control characters such as Backspace pass through so that editing still works; every
        /// other non-digit key is suppressed.
        /// </summary>
        private void OnSizeTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterAddressesDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._addressStartLabel = new System.Windows.Forms.Label();
            this._addressStartTextBox = new System.Windows.Forms.TextBox();
            this._sizeLabel = new System.Windows.Forms.Label();
            this._sizeTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnOKButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _addressStartLabel
            // 
            resources.ApplyResources(this._addressStartLabel, "_addressStartLabel");
            this._addressStartLabel.Name = "_addressStartLabel";
            // 
            // _addressStartTextBox
            // 
            resources.ApplyResources(this._addressStartTextBox, "_addressStartTextBox");
            this._addressStartTextBox.Name = "_addressStartTextBox";
            this._addressStartTextBox.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
            // 
            // _sizeLabel
            // 
            resources.ApplyResources(this._sizeLabel, "_sizeLabel");
            this._sizeLabel.Name = "_sizeLabel";
            // 
            // _sizeTextBox
            // 
            resources.ApplyResources(this._sizeTextBox, "_sizeTextBox");
            this._sizeTextBox.Name = "_sizeTextBox";
            this._sizeTextBox.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
            this._sizeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnSizeTextBoxKeyPress);
            // 
            // RegisterAddressesDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._addressStartLabel);
            this.Controls.Add(this._sizeLabel);
            this.Controls.Add(this._sizeTextBox);
            this.Controls.Add(this._addressStartTextBox);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegisterAddressesDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
