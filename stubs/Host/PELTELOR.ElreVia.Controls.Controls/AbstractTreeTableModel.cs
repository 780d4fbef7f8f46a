// Stands in for the host framework's AbstractTreeTableModel.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public abstract class AbstractTreeTableModel
	{
	}
}
