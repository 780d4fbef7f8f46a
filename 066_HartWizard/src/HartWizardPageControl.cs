using System.Windows.Forms;

namespace HartWizard
{
	/// <summary>
	/// The wizard page of the HART object: the program's name and where its devices are wired.
	/// </summary>
	public partial class HartWizardPageControl : UserControl
	{
		public HartWizardPageControl()
		{
			InitializeComponent();
		}

		public Control ObjectNameControl
		{
			get { return textBoxName; }
		}

		public Control WizardPage
		{
			get { return this; }
		}

		/// <summary>
		/// The program name, as typed.
		/// </summary>
		public string InterfaceText
		{
			get { return textBoxName.Text; }
		}

		public IoType IoTypeValue
		{
			get { return radioButtonProfibus.Checked ? IoType.PROFIBUS : IoType.Local; }
		}
	}
}
