/*
 * Collects a name and a choice between GVL and POU for registering a non-redundant object. A
 * caller shows the form modally and, after DialogResult.OK, reads ObjectName and ObjectType. The
 * OK button is enabled only while the name box holds text, so OK can only close the dialog with a
 * non-empty name. Cancel returns DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.PlcLogicObject;
using PELTELOR.ElreVia.Core.VarDeclObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// The dialog to register non-redundant object.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
    public class RegisterNonRedundantObjectDialog : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Designer-created controls; InitializeComponent gives OK and Cancel their DialogResult
        /// values, makes them the form's AcceptButton and CancelButton, and wires the name box's
        /// TextChanged to OnTextBoxTextChanged.
        /// </summary>
        private Button _okButton;
        private Button _cancelButton;
        private Label _typeLabel;
        private TextBox _nameTextBox;
        private Label _NameLabel;
        private RadioButton _gvlRadioButton;
        private RadioButton _pouRadioButton;

        /// <summary>
        /// Creates an instance of a <see cref="RegisterNonRedundantObjectDialog"/>.
        /// </summary>
        public RegisterNonRedundantObjectDialog()
        {
            InitializeComponent();

            // Starts disabled because the name box begins empty; OnTextBoxTextChanged re-enables
            // it once text is typed or assigned through ObjectName.
            _okButton.Enabled = false;
            _nameTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Accesses the ObjectName.
        /// </summary>
        internal string ObjectName
        {
            get { return _nameTextBox.Text; }
            set { _nameTextBox.Text = value; }
        }

        /// <summary>
        /// Accesses the ObjectType.
        /// </summary>
        internal ObjectType ObjectType
        {
            get
            {
                // Only two results exist: GVL when its radio button is checked and POU in every
                // other case; the designer checks the GVL button by default.
                if (_gvlRadioButton.Checked)
                    return ObjectType.GVL;
                else
                    return ObjectType.POU;
            }
            set
            {
                // Any value other than GVL selects the POU button; both radio buttons sit directly
                // on the form, so checking one clears the other.
                if (value == ObjectType.GVL)
                    _gvlRadioButton.Checked = true;
                else
                    _pouRadioButton.Checked = true;
            }
        }

        /// <summary>
        /// Is called when the text changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Some event args.</param>
        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            // Only an exactly empty string disables OK, so a name made only of spaces still
            // enables it.
            if (_nameTextBox.Text != string.Empty)
                _okButton.Enabled = true;
            else
                _okButton.Enabled = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RegisterNonRedundantObjectDialog));
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._typeLabel = new Label();
            this._nameTextBox = new TextBox();
            this._NameLabel = new Label();
            this._gvlRadioButton = new RadioButton();
            this._pouRadioButton = new RadioButton();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _typeLabel
            // 
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new EventHandler(this.OnTextBoxTextChanged);
            // 
            // _NameLabel
            // 
            resources.ApplyResources(this._NameLabel, "_NameLabel");
            this._NameLabel.Name = "_NameLabel";
            // 
            // _gvlRadioButton
            // 
            resources.ApplyResources(this._gvlRadioButton, "_gvlRadioButton");
            this._gvlRadioButton.Checked = true;
            this._gvlRadioButton.Name = "_gvlRadioButton";
            this._gvlRadioButton.TabStop = true;
            this._gvlRadioButton.UseVisualStyleBackColor = true;
            // 
            // _pouRadioButton
            // 
            resources.ApplyResources(this._pouRadioButton, "_pouRadioButton");
            this._pouRadioButton.Name = "_pouRadioButton";
            this._pouRadioButton.UseVisualStyleBackColor = true;
            // 
            // RegisterNonRedundantObjectDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._pouRadioButton);
            this.Controls.Add(this._gvlRadioButton);
            this.Controls.Add(this._NameLabel);
            this.Controls.Add(this._typeLabel);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegisterNonRedundantObjectDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
