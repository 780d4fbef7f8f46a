using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The "Security" options page. A project's encryption is set in the project itself, so the
	/// page only tells where; it stores nothing.
	/// </summary>
	public class EncryptionOptionControl : UserControl
	{
		public EncryptionOptionControl()
		{
			Label label = new Label();
			label.Dock = DockStyle.Top;
			label.Height = 40;
			label.Text = "Projects are encrypted in their project settings; certificates for signing are taken from the certificate store.";
			Controls.Add( label );
		}

		public bool Save( ref string stMessage, ref Control failedControl )
		{
			return true;
		}
	}
}
