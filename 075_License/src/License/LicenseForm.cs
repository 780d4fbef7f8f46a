using System.Drawing;
using System.Windows.Forms;

namespace License {
	/// <summary>
	/// Asks for the company, serial number and software key of a licence. The dialog closes with OK
	/// only once the three fields form a key that the key's own checks accept as well formed.
	/// </summary>
	internal class LicenseForm : Form {

		private readonly TextBox companyTextBox = new TextBox();
		private readonly TextBox serialNumberTextBox = new TextBox();
		private readonly TextBox softwareKeyTextBox = new TextBox();
		private readonly Label errorLabel = new Label();
		private Key.LicenseKey licenseKey;

		public LicenseForm() {
			Text = Strings.LicenseForm_Caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 150);

			AddField(Strings.LicenseForm_Company, companyTextBox, 12);
			AddField(Strings.LicenseForm_SerialNumber, serialNumberTextBox, 40);
			AddField(Strings.LicenseForm_SoftwareKey, softwareKeyTextBox, 68);

			errorLabel.SetBounds(12, 94, 336, 20);
			errorLabel.ForeColor = Color.Red;
			Controls.Add(errorLabel);

			var okButton = new Button { Text = Strings.LicenseForm_OK };
			okButton.SetBounds(192, 118, 75, 23);
			okButton.Click += (sender, e) => Accept();
			var cancelButton = new Button { Text = Strings.LicenseForm_Cancel, DialogResult = DialogResult.Cancel };
			cancelButton.SetBounds(273, 118, 75, 23);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		/// <summary>
		/// The key shown when the dialog opens, and the key entered once it closed with OK.
		/// </summary>
		public Key.LicenseKey LicenseKey {
			get => licenseKey;
			set {
				licenseKey = value;
				companyTextBox.Text = value?.Company;
				serialNumberTextBox.Text = value?.SerialNumber;
				softwareKeyTextBox.Text = value?.SoftwareKey;
			}
		}

		private void AddField(string caption, TextBox textBox, int top) {
			var label = new Label { Text = caption };
			label.SetBounds(12, top + 3, 100, 20);
			textBox.SetBounds(118, top, 230, 20);
			Controls.Add(label);
			Controls.Add(textBox);
		}

		/// <summary>
		/// Builds the key from the fields; a key that its checks reject keeps the dialog open and
		/// shows why.
		/// </summary>
		internal void Accept() {
			try {
				licenseKey = new Key.LicenseKey(companyTextBox.Text, serialNumberTextBox.Text, softwareKeyTextBox.Text);
			} catch (Key.VeltebexInvalidLicenseKeyException ex) {
				errorLabel.Text = ex.Message;
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
