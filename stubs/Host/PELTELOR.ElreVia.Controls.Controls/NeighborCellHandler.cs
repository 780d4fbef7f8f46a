// Stands in for the host framework's NeighborCellHandler: finds the cell next to a cell in a direction.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public delegate GfxCell NeighborCellHandler(GfxCell cell, GfxDirection direction, bool bAlternative);
}
