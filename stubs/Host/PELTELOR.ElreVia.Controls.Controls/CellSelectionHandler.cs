// Stands in for the host framework's CellSelectionHandler: asked whether a cell may be selected.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public delegate bool CellSelectionHandler(GfxCell cell);
}
