// Stands in for the host framework's ProfessionalToolStripRenderer: the tool strip renderer of the host's look.
using System;

namespace PELTELOR.ElreVia.Controls.Common
{
	public class ProfessionalToolStripRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
	{
	}
}
