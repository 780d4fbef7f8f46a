// Stands in for the host framework's IPAddressControl.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IPAddressControl : System.Windows.Forms.UserControl
	{
	}
}
