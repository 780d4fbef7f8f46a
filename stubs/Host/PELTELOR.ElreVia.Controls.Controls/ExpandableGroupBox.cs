// Stands in for the host framework's ExpandableGroupBox: a group box whose header collapses it to its header height.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class ExpandableGroupBox : GroupBox
	{
		public bool Collapsible { get; set; }

		public bool Collapsed { get; set; }

		public int ExpandedHeight { get; set; }

		public Font HeaderFont { get; set; }

		public string HeaderTooltip { get; set; }

		public event EventHandler AfterCollapse;

		protected virtual void OnAfterCollapse(EventArgs e)
		{
			AfterCollapse?.Invoke(this, e);
		}
	}
}
