/*
 * Asks in a fixed-size modal dialog whether a read-only project file is overwritten or the project
 * is saved elsewhere. Initialize sets the message from the path before the dialog is shown; after
 * OK the caller reads Overwrite, which starts true.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Asks what to do when the project file to save is read-only: overwrite it anyway, or save
	/// the project under another name. OK with Overwrite false means "save as".
	/// </summary>
	public class SaveOfReadOnlyFileDialog : Form
	{
		private Label _messageLabel;
		private RadioButton _overwriteRadioButton;
		private RadioButton _saveAsRadioButton;
		private Button _okButton;
		private Button _cancelButton;

		public SaveOfReadOnlyFileDialog()
		{
			InitializeComponent();
		}

		public void Initialize( string stPath )
		{
			// An empty path is accepted and shows the message without a name.
			if ( stPath == null )
				throw new ArgumentNullException( "stPath" );

			_messageLabel.Text = string.Format( "The file {0} is read-only.", stPath );
		}

		public bool Overwrite
		{
			get { return _overwriteRadioButton.Checked; }
		}

		private void InitializeComponent()
		{
			_messageLabel = new Label();
			_overwriteRadioButton = new RadioButton();
			_saveAsRadioButton = new RadioButton();
			_okButton = new Button();
			_cancelButton = new Button();
			SuspendLayout();
			_messageLabel.SetBounds( 12, 12, 400, 40 );
			_overwriteRadioButton.SetBounds( 12, 60, 400, 20 );
			_overwriteRadioButton.Text = "Overwrite the read-only file";
			_overwriteRadioButton.Checked = true;
			_saveAsRadioButton.SetBounds( 12, 84, 400, 20 );
			_saveAsRadioButton.Text = "Save the project under another name";
			_okButton.SetBounds( 256, 116, 75, 23 );
			_okButton.Text = "OK";
			_okButton.DialogResult = DialogResult.OK;
			_cancelButton.SetBounds( 337, 116, 75, 23 );
			_cancelButton.Text = "Cancel";
			_cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = _okButton;
			CancelButton = _cancelButton;
			ClientSize = new System.Drawing.Size( 424, 151 );
			Controls.AddRange( new Control[] { _messageLabel, _overwriteRadioButton, _saveAsRadioButton, _okButton, _cancelButton } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Save Read-Only Project";
			ResumeLayout( false );
		}
	}
}
