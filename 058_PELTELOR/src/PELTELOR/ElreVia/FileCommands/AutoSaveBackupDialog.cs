/*
 * Lets the user pick, in a fixed-size modal dialog, either a project file or its automatically
 * saved copy. Initialize fills the message and both option texts before the dialog is shown; after
 * OK the caller reads OpenBackup.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Offers the automatically saved copy of a project that is newer or older than the project
	/// file. OK with OpenBackup true opens the copy, OK with OpenBackup false the project file.
	/// </summary>
	public class AutoSaveBackupDialog : Form
	{
		private Label _messageLabel;
		private RadioButton _openBackupRadioButton;
		private RadioButton _openProjectRadioButton;
		private Button _okButton;
		private Button _cancelButton;

		public AutoSaveBackupDialog()
		{
			InitializeComponent();
		}

		public void Initialize( string stFileName, string stDirectory, DateTime dateImportant, DateTime dateAutomatic )
		{
			_messageLabel.Text = string.Format( "An automatically saved copy of the project {0} in {1} exists.", stFileName, stDirectory );
			_openProjectRadioButton.Text = string.Format( "Open the project file, saved {0}", dateImportant );
			_openBackupRadioButton.Text = string.Format( "Open the automatically saved copy, saved {0}", dateAutomatic );
		}

		public bool OpenBackup
		{
			// Reflects only the radio state, even after Cancel. The copy's option starts checked,
			// so pressing OK without changing anything returns true.
			get { return _openBackupRadioButton.Checked; }
		}

		private void InitializeComponent()
		{
			_messageLabel = new Label();
			_openBackupRadioButton = new RadioButton();
			_openProjectRadioButton = new RadioButton();
			_okButton = new Button();
			_cancelButton = new Button();
			SuspendLayout();
			_messageLabel.SetBounds( 12, 12, 440, 40 );
			_openBackupRadioButton.SetBounds( 12, 60, 440, 20 );
			_openBackupRadioButton.Checked = true;
			_openProjectRadioButton.SetBounds( 12, 84, 440, 20 );
			_okButton.SetBounds( 296, 116, 75, 23 );
			_okButton.Text = "OK";
			_okButton.DialogResult = DialogResult.OK;
			_cancelButton.SetBounds( 377, 116, 75, 23 );
			_cancelButton.Text = "Cancel";
			_cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = _okButton;
			CancelButton = _cancelButton;
			ClientSize = new System.Drawing.Size( 464, 151 );
			Controls.AddRange( new Control[] { _messageLabel, _openBackupRadioButton, _openProjectRadioButton, _okButton, _cancelButton } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Automatically Saved Copy";
			ResumeLayout( false );
		}
	}
}
