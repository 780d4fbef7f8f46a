/*
 * Shows a modal choice, for one file path, between converting a project with a chosen converter
 * factory and the other, special-resource option. A caller must call Initialize first, then show
 * the form. OnLoad fills the controls from the saved options and the available converter
 * factories, and the two radio handlers keep the controls' enabled states in step. The OK click
 * copies the choice into the Convert and FactoryGuid properties and writes it back to the saved
 * options.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;


using System.Windows.Forms;
using System.ComponentModel;
using System;

namespace PELTELOR.ElreVia.FileCommands
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_open_project.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    public class ConvertDialog : Form
    {
        private System.Windows.Forms.Label            _captionLabel;
        private System.Windows.Forms.RadioButton      _convertRadioButton;
        private System.Windows.Forms.Label            _convertLabel;
        private System.Windows.Forms.Label            _converterApplicationLabel;
        private System.Windows.Forms.ComboBox         _converterApplicationComboBox;
        private System.Windows.Forms.RadioButton      _specialResourceRadioButton;
        private System.Windows.Forms.Button           _okButton;
        private System.Windows.Forms.Button           _cancelButton;

        /// <summary>
        /// Null until Initialize runs, and OnLoad uses that to detect a missing Initialize call.
        /// </summary>
        private string    _stPath;
        private bool      _bEnableSpecialResource;
        /// <summary>
        /// This and _factoryGuid are only written in the OK click handler, so after Cancel the
        /// properties read false and Guid.Empty.
        /// </summary>
        private bool      _bConvert;
        private Guid      _factoryGuid;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ConvertDialog()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Must run before the form is shown. A null path is rejected here, so a non-null _stPath
        /// proves the call happened.
        /// </summary>
        public void Initialize( string stPath, bool bEnableSpecialResource )
        {
            if ( stPath == null )
                throw new ArgumentNullException( "stPath" );

            _stPath = stPath;
            _bEnableSpecialResource = bEnableSpecialResource;
        }

        #endregion

        #region Properties

        public bool Convert
        {
            get { return _bConvert; }
        }

        public Guid FactoryGuid
        {
            get { return _factoryGuid; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            if ( _stPath == null )
                throw new InvalidOperationException( "Initialize() has not been called yet." );

            // The caption's resource text is used as a format string whose {0} becomes the bare
            // file name, e.g. "C:\p\a.project" gives "a.project".
            _captionLabel.Text = string.Format( _captionLabel.Text, System.IO.Path.GetFileName( _stPath ) );

            // When the special resource is allowed, the saved choice picks the radio button;
            // otherwise conversion is forced and the other button cannot be chosen.
            if ( _bEnableSpecialResource )
            {
                _convertRadioButton.Checked = OptionsHelper.ConversionConvert;
                _specialResourceRadioButton.Checked = !OptionsHelper.ConversionConvert;
            }
            else
            {
                _convertRadioButton.Checked = true;
                _specialResourceRadioButton.Enabled = false;
            }

            FactoryComboBoxItem optionsFactoryItem = null;

            IProjectConverterFactory[] factories = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories;
            foreach ( IProjectConverterFactory factory in factories )
            {
                Guid factoryGuid = TypeGuidAttribute.FromObject( factory ).Guid;
                FactoryComboBoxItem item = new FactoryComboBoxItem( factoryGuid, factory.Name );
                _converterApplicationComboBox.Items.Add( item );

                // If several factories report the saved Guid, the last one added is the one
                // preselected.
                if ( factoryGuid == OptionsHelper.ConversionApplication )
                {
                    optionsFactoryItem = item;
                }
            }

            if ( optionsFactoryItem != null )
            {
                _converterApplicationComboBox.SelectedItem = optionsFactoryItem;
            }
            else if ( _converterApplicationComboBox.Items.Count > 0 )
            {
                // The combo box is Sorted, so index 0 is the alphabetically first factory name,
                // not the first factory in the array.
                _converterApplicationComboBox.SelectedIndex = 0;
            }

            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            _convertLabel.Enabled = _convertRadioButton.Checked;
            _converterApplicationLabel.Enabled = _convertRadioButton.Checked;
            _converterApplicationComboBox.Enabled = _convertRadioButton.Checked;

            // OK needs either the special-resource choice or a selected factory. With no factories
            // and the special resource disabled, OK stays disabled.
            _okButton.Enabled = _specialResourceRadioButton.Checked || _converterApplicationComboBox.SelectedItem != null;
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ConvertDialog ) );
            this._captionLabel = new System.Windows.Forms.Label();
            this._convertRadioButton = new System.Windows.Forms.RadioButton();
            this._convertLabel = new System.Windows.Forms.Label();
            this._converterApplicationLabel = new System.Windows.Forms.Label();
            this._converterApplicationComboBox = new System.Windows.Forms.ComboBox();
            this._specialResourceRadioButton = new System.Windows.Forms.RadioButton();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _captionLabel
            // 
            this._captionLabel.AccessibleDescription = null;
            this._captionLabel.AccessibleName = null;
            resources.ApplyResources( this._captionLabel, "_captionLabel" );
            this._captionLabel.Font = null;
            this._captionLabel.Name = "_captionLabel";
            // 
            // _convertRadioButton
            // 
            this._convertRadioButton.AccessibleDescription = null;
            this._convertRadioButton.AccessibleName = null;
            resources.ApplyResources( this._convertRadioButton, "_convertRadioButton" );
            this._convertRadioButton.BackgroundImage = null;
            this._convertRadioButton.Font = null;
            this._convertRadioButton.Name = "_convertRadioButton";
            this._convertRadioButton.CheckedChanged += new System.EventHandler( this._convertRadioButton_CheckedChanged );
            // 
            // _convertLabel
            // 
            this._convertLabel.AccessibleDescription = null;
            this._convertLabel.AccessibleName = null;
            resources.ApplyResources( this._convertLabel, "_convertLabel" );
            this._convertLabel.Font = null;
            this._convertLabel.Name = "_convertLabel";
            // 
            // _converterApplicationLabel
            // 
            this._converterApplicationLabel.AccessibleDescription = null;
            this._converterApplicationLabel.AccessibleName = null;
            resources.ApplyResources( this._converterApplicationLabel, "_converterApplicationLabel" );
            this._converterApplicationLabel.Font = null;
            this._converterApplicationLabel.Name = "_converterApplicationLabel";
            // 
            // _converterApplicationComboBox
            // 
            this._converterApplicationComboBox.AccessibleDescription = null;
            this._converterApplicationComboBox.AccessibleName = null;
            resources.ApplyResources( this._converterApplicationComboBox, "_converterApplicationComboBox" );
            this._converterApplicationComboBox.BackgroundImage = null;
            this._converterApplicationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._converterApplicationComboBox.Font = null;
            this._converterApplicationComboBox.Name = "_converterApplicationComboBox";
            this._converterApplicationComboBox.Sorted = true;
            // 
            // _specialResourceRadioButton
            // 
            this._specialResourceRadioButton.AccessibleDescription = null;
            this._specialResourceRadioButton.AccessibleName = null;
            resources.ApplyResources( this._specialResourceRadioButton, "_specialResourceRadioButton" );
            this._specialResourceRadioButton.BackgroundImage = null;
            this._specialResourceRadioButton.Font = null;
            this._specialResourceRadioButton.Name = "_specialResourceRadioButton";
            this._specialResourceRadioButton.CheckedChanged += new System.EventHandler( this._specialResourceRadioButton_CheckedChanged );
            // 
            // _okButton
            // 
            this._okButton.AccessibleDescription = null;
            this._okButton.AccessibleName = null;
            resources.ApplyResources( this._okButton, "_okButton" );
            this._okButton.BackgroundImage = null;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Font = null;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler( this._okButton_Click );
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources( this._cancelButton, "_cancelButton" );
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            // 
            // ConvertDialog
            // 
            this.AcceptButton = this._okButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources( this, "$this" );
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add( this._cancelButton );
            this.Controls.Add( this._okButton );
            this.Controls.Add( this._specialResourceRadioButton );
            this.Controls.Add( this._converterApplicationComboBox );
            this.Controls.Add( this._converterApplicationLabel );
            this.Controls.Add( this._convertLabel );
            this.Controls.Add( this._convertRadioButton );
            this.Controls.Add( this._captionLabel );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout( false );
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Both radio handlers call UpdateControlStates, so the controls follow whichever button
        /// changes.
        /// </summary>
        private void _convertRadioButton_CheckedChanged( object sender, EventArgs e )
        {
            UpdateControlStates();
        }

        private void _specialResourceRadioButton_CheckedChanged( object sender, System.EventArgs e )
        {
            UpdateControlStates();
        }

        private void _okButton_Click( object sender, System.EventArgs e )
        {
            // Runs before the form closes, since the button's DialogResult is OK.
            _bConvert = _convertRadioButton.Checked;
            FactoryComboBoxItem item = _converterApplicationComboBox.SelectedItem as FactoryComboBoxItem;
            // The factory Guid is recorded even when the special resource is chosen, because the
            // combo box keeps its selection.
            _factoryGuid = item != null ? item.Guid : Guid.Empty;

            // Save options
            OptionsHelper.ConversionConvert = _bConvert;
            OptionsHelper.ConversionApplication = _factoryGuid;
        }

        #endregion
    }
}
