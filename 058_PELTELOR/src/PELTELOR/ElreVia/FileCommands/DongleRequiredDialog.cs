using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Tells that the project is encrypted for a dongle that is not present, so it cannot be
	/// opened. The dialog only informs; the project stays closed.
	/// </summary>
	public class DongleRequiredDialog : Form
	{
		private Label _messageLabel;
		private Button _okButton;

		public DongleRequiredDialog()
		{
			InitializeComponent();
		}

		public void Initialize( string stPath, object dongleEncryption )
		{
			_messageLabel.Text = string.Format( "The project {0} is encrypted for a dongle ({1}). Connect the dongle and open the project again.", stPath, dongleEncryption );
		}

		private void InitializeComponent()
		{
			_messageLabel = new Label();
			_okButton = new Button();
			SuspendLayout();
			_messageLabel.SetBounds( 12, 12, 400, 60 );
			_okButton.SetBounds( 337, 84, 75, 23 );
			_okButton.Text = "OK";
			_okButton.DialogResult = DialogResult.OK;
			AcceptButton = _okButton;
			CancelButton = _okButton;
			ClientSize = new System.Drawing.Size( 424, 119 );
			Controls.AddRange( new Control[] { _messageLabel, _okButton } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Dongle Required";
			ResumeLayout( false );
		}
	}
}
