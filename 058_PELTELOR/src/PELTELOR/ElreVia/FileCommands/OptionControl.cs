/*
 * Provides the load-and-save page of the environment options. OptionControl copies the stored
 * settings from OptionsHelper into its controls when it loads, and keeps dependent controls
 * enabled or visible as the user edits. When Save is called, it writes every control back to
 * OptionsHelper. OptionEditor registers that page with the options framework, creates a fresh
 * control on demand and routes Save to it; SecurityOptionEditor does the same for an
 * EncryptionOptionControl. A pair of switch methods translates between the start-up combo index
 * and the AtStartup2 value, so the combo items must stay in the order those switches expect.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.FileCommands
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_options_load_save.htm")]
	[AssociatedOnlineHelpTopic("core.Frame.Preferences.Options.chm::/options_load_and_save.htm")]
	public class OptionControl : UserControl
	{
		#region private fields
		private CheckBox _autoSaveCheckBox;
		/// <summary>
		/// The interval is bounded to 1..1440 in InitializeComponent and is enabled only while
		/// _autoSaveCheckBox is checked.
		/// </summary>
		private NumericUpDown _autoSaveUpDown;
		private Label _autoSaveLabel;
		private Label _atStartupLabel;
		/// <summary>
		/// Its five items are indexed 0 to 4 and matched to AtStartup2 values by AtStartupToIndex
		/// and IndexToAtStartup.
		/// </summary>
		private ComboBox _atStartupComboBox;
		private CheckBox _createBackupCheckBox;
		/// <summary>
		/// Visible only while the selected start-up choice is ShowStartPage, unless an OEM setting
		/// hides it.
		/// </summary>
		private TextBox _newsPageTextBox;
		private Label _newsPageLabel;
		private Button _advancedSettingsButton;
		#endregion
		private CheckBox _saveBeforeBuildCheckBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Label _lbWarningCreateProjectRecoveryInformation;
		private CheckBox _ckbCreateProjectRecoveryInformation;
		#region construction / destruction

		public OptionControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region public methods

		/// <summary>
		/// Save
		/// </summary>
		/// <param name="stMessage">UI</param>
		/// <param name="failedControl">UI</param>
		/// <returns></returns>
		public bool Save (ref string stMessage, ref Control failedControl)
		{
			// Copies each control value straight into OptionsHelper without validation. stMessage
			// and failedControl are never set, and the result is always true, so this page never
			// reports a failure to the caller.
			OptionsHelper.CreateBackup = _createBackupCheckBox.Checked;
			OptionsHelper.AutoSave = _autoSaveCheckBox.Checked;
			// The up-down is bounded to 1..1440, so a value written from here always stays in that
			// range.
			OptionsHelper.AutoSaveInterval = (int)_autoSaveUpDown.Value;
			// A SelectedIndex of -1 (no item selected) falls to the default branch and stores
			// ShowStartPage.
			OptionsHelper.AtStartup = IndexToAtStartup(_atStartupComboBox.SelectedIndex);
			OptionsHelper.SaveBeforeBuild = _saveBeforeBuildCheckBox.Checked;
			OptionsHelper.NewsPage = _newsPageTextBox.Text;
			OptionsHelper.CreateRecoveryInformation = _ckbCreateProjectRecoveryInformation.Checked;
			
			return true;
		}

		#endregion
		#region protected methods

		protected override void Dispose (bool disposing)
		{
			// Components are released only on the Dispose() path; when called with disposing
			// false, only the base cleanup runs.
			if (disposing)
				if (components != null) {
					components.Dispose();
				}
			base.Dispose (disposing);
		}
		protected override void OnLoad(System.EventArgs e)
		{
			// The base call runs first, so the Load event fires before the controls are filled
			// from storage.
			base.OnLoad(e);

			_createBackupCheckBox.Checked = OptionsHelper.CreateBackup;
			
			_autoSaveCheckBox.Checked = OptionsHelper.AutoSave;

			// OptionsHelper returns 10 when no interval is stored. NumericUpDown throws
			// ArgumentOutOfRangeException for values outside Minimum..Maximum, so a stored value
			// outside 1..1440 stops the load here.
			_autoSaveUpDown.Value = (Decimal)OptionsHelper.AutoSaveInterval;

			// A missing or unknown start-up value maps to index 4, the start page entry.
			_atStartupComboBox.SelectedIndex = AtStartupToIndex(OptionsHelper.AtStartup);

			_saveBeforeBuildCheckBox.Checked = OptionsHelper.SaveBeforeBuild;

			_newsPageTextBox.Text = OptionsHelper.NewsPage;

			_ckbCreateProjectRecoveryInformation.Checked = OptionsHelper.CreateRecoveryInformation;
			
			// The assignments above may raise CheckedChanged or SelectedIndexChanged, which
			// already call this method. This explicit call covers values that equal the designer
			// defaults, where no event fires.
			UpdateControlStates();
		}
		#endregion
		#region private methods

		/// <summary>
		/// Maps each AtStartup2 value to its combo position; ShowStartPage and any unlisted value
		/// give 4. Example: ShowNewProjectDialogBox gives 2, and IndexToAtStartup(2) turns it back
		/// into ShowNewProjectDialogBox.
		/// </summary>
		private int AtStartupToIndex(AtStartup2 atStartup)
		{
			switch (atStartup)
			{
				case AtStartup2.LoadLastLoadedProject:
					return 0;
				case AtStartup2.ShowOpenProjectDialogBox:
					return 1;
				case AtStartup2.ShowNewProjectDialogBox:
					return 2;
				case AtStartup2.ShowEmptyEnvironment:
					return 3;
				case AtStartup2.ShowStartPage:
				default:
					return 4;
			}
		}

		/// <summary>
		/// Inverse of AtStartupToIndex for 0..3; index 4, -1 or any other number gives
		/// ShowStartPage.
		/// </summary>
		private AtStartup2 IndexToAtStartup(int nIndex)
		{
			switch (nIndex)
			{
				case 0:
					return AtStartup2.LoadLastLoadedProject;
				case 1:
					return AtStartup2.ShowOpenProjectDialogBox;
				case 2:
					return AtStartup2.ShowNewProjectDialogBox;
				case 3:
					return AtStartup2.ShowEmptyEnvironment;
				case 4:
				default:
					return AtStartup2.ShowStartPage;
			}
		}


		private void UpdateControlStates()
		{
			// The interval can be edited only while auto-save is on. Save still writes its value
			// when the box is disabled.
			_autoSaveUpDown.Enabled = _autoSaveCheckBox.Checked;

			// The news page applies only to the start page choice, so the label and text box
			// follow the current selection and are recomputed on every call.
			_newsPageLabel.Visible = IndexToAtStartup(_atStartupComboBox.SelectedIndex) == AtStartup2.ShowStartPage;
			_newsPageTextBox.Visible = IndexToAtStartup(_atStartupComboBox.SelectedIndex) == AtStartup2.ShowStartPage;

			// Skipped in the designer, so design-time rendering never reaches
			// APEnvironment.Engine.
			if (!DesignMode)
			{
				// The engine must implement IEngine3; otherwise this cast throws
				// InvalidCastException.
				IOEMCustomization oem = ((IEngine3)APEnvironment.Engine).OEMCustomization;
				Debug.Assert(oem != null);

				// Each OEM switch hides its controls only when the value exists and is true.
				// Nothing in this class makes these controls visible again.
				if (oem.HasValue ("LoadAndSaveOptionControl", "DisableCreateBackup") && oem.GetBoolValue ("LoadAndSaveOptionControl", "DisableCreateBackup"))
				{
					_createBackupCheckBox.Visible = false;
				}

				if (oem.HasValue ("LoadAndSaveOptionControl", "DisableAutoSave") && oem.GetBoolValue ("LoadAndSaveOptionControl", "DisableAutoSave"))
				{
					_autoSaveCheckBox.Visible = false;
					_autoSaveUpDown.Visible = false;
					_autoSaveLabel.Visible = false;
				}

				// This block runs after the news page visibility is set above. As a result, an
				// OEM-disabled start-up choice also hides the news page even when ShowStartPage is
				// selected.
				if (oem.HasValue ("LoadAndSaveOptionControl", "DisableAtStartup") && oem.GetBoolValue ("LoadAndSaveOptionControl", "DisableAtStartup"))
				{
					_atStartupLabel.Visible = false;
					_atStartupComboBox.Visible = false;
					_newsPageLabel.Visible = false;
					_newsPageTextBox.Visible = false;
				}

				if (oem.HasValue ("LoadAndSaveOptionControl", "DisableSaveBeforeBuild") && oem.GetBoolValue ("LoadAndSaveOptionControl", "DisableSaveBeforeBuild"))
				{
					_saveBeforeBuildCheckBox.Visible = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// Designer-built layout. Texts, positions and sizes come from the resource file, keyed by
		/// each control's name, so renaming a control also requires renaming its resource entries.
		/// </summary>
		private void InitializeComponent ()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControl));
			this._createBackupCheckBox = new CheckBox ();
			this._autoSaveCheckBox = new CheckBox ();
			this._autoSaveUpDown = new NumericUpDown ();
			this._autoSaveLabel = new Label ();
			this._atStartupLabel = new Label ();
			this._atStartupComboBox = new ComboBox ();
			this._newsPageTextBox = new TextBox ();
			this._newsPageLabel = new Label ();
			this._advancedSettingsButton = new Button ();
			this._saveBeforeBuildCheckBox = new CheckBox ();
			this._ckbCreateProjectRecoveryInformation = new CheckBox();
			this._lbWarningCreateProjectRecoveryInformation = new Label();
			// BeginInit/EndInit on the up-down and SuspendLayout/ResumeLayout bracket the setup,
			// so value checks and layout are applied once at the end.
			this._autoSaveUpDown.BeginInit ();
			this.SuspendLayout ();
			resources.ApplyResources(this._createBackupCheckBox, "_createBackupCheckBox");
			this._createBackupCheckBox.Name = "_createBackupCheckBox";
			resources.ApplyResources(this._autoSaveCheckBox, "_autoSaveCheckBox");
			this._autoSaveCheckBox.Name = "_autoSaveCheckBox";
			this._autoSaveCheckBox.CheckedChanged += new System.EventHandler(this._autoSaveCheckBox_CheckedChanged);
			resources.ApplyResources(this._autoSaveUpDown, "_autoSaveUpDown");
			// decimal(int[]) takes the low, middle and high 32-bit parts plus a flags word, so
			// this Maximum is 1440, and the Minimum and Value below are both 1.
			this._autoSaveUpDown.Maximum = new decimal(new int[] {
																1440,
																0,
																0,
																0});
			this._autoSaveUpDown.Minimum = new decimal(new int[] {
																1,
																0,
																0,
																0});
			this._autoSaveUpDown.Name = "_autoSaveUpDown";
			this._autoSaveUpDown.Value = new decimal(new int[] {
																1,
																0,
																0,
																0});
			resources.ApplyResources(this._autoSaveLabel, "_autoSaveLabel");
			this._autoSaveLabel.Name = "_autoSaveLabel";
			resources.ApplyResources(this._atStartupLabel, "_atStartupLabel");
			this._atStartupLabel.Name = "_atStartupLabel";
			this._atStartupComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			// The five item strings are added in the 0..4 order that AtStartupToIndex and
			// IndexToAtStartup depend on. Reordering them would store a different start-up choice
			// than the one shown.
			this._atStartupComboBox.Items.AddRange(new object[] {
					resources.GetString("_atStartupComboBox.Items"),
					resources.GetString("_atStartupComboBox.Items1"),
					resources.GetString("_atStartupComboBox.Items2"),
					resources.GetString("_atStartupComboBox.Items3"),
					resources.GetString("_atStartupComboBox.Items4")});
			resources.ApplyResources(this._atStartupComboBox, "_atStartupComboBox");
			this._atStartupComboBox.Name = "_atStartupComboBox";
			this._atStartupComboBox.SelectedIndexChanged += new System.EventHandler(this._atStartupComboBox_SelectedIndexChanged);
			resources.ApplyResources(this._newsPageTextBox, "_newsPageTextBox");
			this._newsPageTextBox.Name = "_newsPageTextBox";
			resources.ApplyResources(this._newsPageLabel, "_newsPageLabel");
			this._newsPageLabel.Name = "_newsPageLabel";
			resources.ApplyResources(this._advancedSettingsButton, "_advancedSettingsButton");
			this._advancedSettingsButton.Name = "_advancedSettingsButton";
			this._advancedSettingsButton.UseVisualStyleBackColor = true;
			this._advancedSettingsButton.Click += new System.EventHandler(this._advancedSettingsButton_Click);
			resources.ApplyResources(this._saveBeforeBuildCheckBox, "_saveBeforeBuildCheckBox");
			this._saveBeforeBuildCheckBox.Name = "_saveBeforeBuildCheckBox";
			resources.ApplyResources(this._ckbCreateProjectRecoveryInformation, "_ckbCreateProjectRecoveryInformation");
			this._ckbCreateProjectRecoveryInformation.Name = "_ckbCreateProjectRecoveryInformation";
			resources.ApplyResources(this._lbWarningCreateProjectRecoveryInformation, "_lbWarningCreateProjectRecoveryInformation");
			this._lbWarningCreateProjectRecoveryInformation.Name = "_lbWarningCreateProjectRecoveryInformation";
			this.Controls.Add(this._lbWarningCreateProjectRecoveryInformation);
			this.Controls.Add(this._ckbCreateProjectRecoveryInformation);
			this.Controls.Add(this._saveBeforeBuildCheckBox);
			this.Controls.Add(this._advancedSettingsButton);
			this.Controls.Add(this._newsPageLabel);
			this.Controls.Add(this._newsPageTextBox);
			this.Controls.Add(this._atStartupComboBox);
			this.Controls.Add(this._atStartupLabel);
			this.Controls.Add(this._autoSaveLabel);
			this.Controls.Add(this._autoSaveUpDown);
			this.Controls.Add(this._autoSaveCheckBox);
			this.Controls.Add(this._createBackupCheckBox);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControl";
			this._autoSaveUpDown.EndInit ();
			// ResumeLayout(false) skips an immediate layout; PerformLayout then lays out once with
			// all controls present.
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Re-evaluates whether the interval box is enabled as the user toggles auto-save.
		/// </summary>
		private void _autoSaveCheckBox_CheckedChanged (object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Shows or hides the news page fields as the start-up choice changes.
		/// </summary>
		private void _atStartupComboBox_SelectedIndexChanged (object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _advancedSettingsButton_Click (object sender, System.EventArgs e)
		{
			// Opens the advanced load-and-save dialog modally, with this control as owner. Its
			// result is ignored, and nothing on this page is refreshed afterwards.
			AdvancedLoadAndSaveOptionsDialog dlg = new AdvancedLoadAndSaveOptionsDialog();
			dlg.ShowDialog(this);
		}
    }

    [TypeGuid("{022CB385-DE3F-428d-88B1-2FA512070342}")]
    public class OptionEditor : IOptionEditor
    {
        #region IOptionEditor Members

        /// <summary>
        /// Places this page under the environment option root.
        /// </summary>
        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Environment; }
        }

        /// <summary>
        /// Reuses the small icon as the large one.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Properties.Resources.OptionEditorDescription; }
        }

        public string Name
        {
            get { return Properties.Resources.OptionEditorName; }
        }

        /// <summary>
        /// Returns a new control on each call; Save below expects a control created here.
        /// </summary>
        public Control CreateControl()
        {
            return new OptionControl();
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Loads the icon through the engine's resource manager, keyed by this type and the
                // embedded resource name.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.FileCommands.Resources.FileOpen.ico");
            }
        }

		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// The cast throws InvalidCastException if the control is not an OptionControl.
			OptionControl optionControl = (OptionControl)control;

			return optionControl.Save(ref stMessage, ref failedControl);
		}
        #endregion
    }


    [TypeGuid("{BDBDF071-4E81-48af-83FF-76DF2D5D7156}")]
    public class SecurityOptionEditor : IOptionEditor
    {
        #region IOptionEditor Members

        public OptionRoot OptionRoot
        {
            // Unlike OptionEditor, this page is registered for OptionRoot.All.
            get { return OptionRoot.All; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Properties.Resources.SecurityOptionEditorDescription; }
        }

        public string Name
        {
            get { return Properties.Resources.SecurityOptionEditorName; }
        }

        public Control CreateControl()
        {
            // The page content is an EncryptionOptionControl, whose own Save decides the result
            // returned below.
            return new EncryptionOptionControl();
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.FileCommands.Resources.SecuritySmall.ico");
            }
        }

		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// Same rule as OptionEditor.Save: the cast throws unless the control is an
			// EncryptionOptionControl.
			EncryptionOptionControl encryptionOptionControl = (EncryptionOptionControl)control;

			return encryptionOptionControl.Save(ref stMessage, ref failedControl);
		}
        #endregion
    }
}
