// Stands in for the host framework's TreeTableView.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableView : System.Windows.Forms.UserControl
	{
	}
}
