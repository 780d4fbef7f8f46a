/*
 * User control with a name label and text box; ObjectNameControl exposes the text box.
 */
using System.Windows.Forms;


namespace PELTELOR.ElreVia.Redundancy
{
	public partial class RedundancyObjectWizard : UserControl
	{
		public RedundancyObjectWizard()
		{
			InitializeComponent();
		}


		public Control ObjectNameControl
		{
			get { return _objectNameTextBox; }
		}
	}
}
