// Stands in for the host framework's CellBoundsPortion.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum CellBoundsPortion
	{
		Entire,
		Content,
		Label,
		Value = Content,
		Icon,
		Text = Label,
		EditControl,
		Everything,
		EntireCellWithoutExpandBox = 100,
		Renderer,
		ToEnd,
	}
}
