/*
 * Shows a fixed-size dialog that copies the stored compression level and background-loading
 * setting into its controls on load and writes them back on OK. Cancel closes without writing
 * anything, because only the OK button has a Click handler.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The advanced load and save settings of the options page: the project compression level and
	/// background loading. OK stores them through OptionsHelper.
	/// </summary>
	public class AdvancedLoadAndSaveOptionsDialog : Form
	{
		private Label _compressionLabel;
		private ComboBox _compressionComboBox;
		private CheckBox _backgroundLoadingCheckBox;
		private Button _okButton;
		private Button _cancelButton;

		public AdvancedLoadAndSaveOptionsDialog()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_compressionComboBox.SelectedItem = OptionsHelper.ProjectCompressionLevel;
			_backgroundLoadingCheckBox.Checked = OptionsHelper.EnableBackgroundLoading;
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			// The cast relies on the list holding only the three ProjectCompressionLevel values
			// added in InitializeComponent.
			OptionsHelper.ProjectCompressionLevel = (ProjectCompressionLevel)_compressionComboBox.SelectedItem;
			OptionsHelper.EnableBackgroundLoading = _backgroundLoadingCheckBox.Checked;
		}

		private void InitializeComponent()
		{
			_compressionLabel = new Label();
			_compressionComboBox = new ComboBox();
			_backgroundLoadingCheckBox = new CheckBox();
			_okButton = new Button();
			_cancelButton = new Button();
			SuspendLayout();
			_compressionLabel.SetBounds(12, 15, 160, 20);
			_compressionLabel.Text = "Project compression:";
			_compressionComboBox.SetBounds(180, 12, 160, 21);
			_compressionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_compressionComboBox.Items.AddRange(new object[] { ProjectCompressionLevel.Least, ProjectCompressionLevel.Medium, ProjectCompressionLevel.Most });
			_backgroundLoadingCheckBox.SetBounds(12, 44, 328, 20);
			_backgroundLoadingCheckBox.Text = "Load projects in the background";
			_okButton.SetBounds(184, 76, 75, 23);
			_okButton.Text = "OK";
			_okButton.DialogResult = DialogResult.OK;
			_okButton.Click += new EventHandler(_okButton_Click);
			_cancelButton.SetBounds(265, 76, 75, 23);
			_cancelButton.Text = "Cancel";
			_cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = _okButton;
			CancelButton = _cancelButton;
			ClientSize = new System.Drawing.Size(352, 111);
			Controls.AddRange(new Control[] { _compressionLabel, _compressionComboBox, _backgroundLoadingCheckBox, _okButton, _cancelButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Advanced Load and Save Settings";
			ResumeLayout(false);
		}
	}
}
