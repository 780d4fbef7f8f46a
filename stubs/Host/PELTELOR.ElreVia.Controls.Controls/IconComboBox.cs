// Stands in for the host framework's IconComboBox.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IconComboBox : System.Windows.Forms.ComboBox
	{
	}
}
