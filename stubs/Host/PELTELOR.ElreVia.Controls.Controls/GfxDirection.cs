// Stands in for the host framework's GfxDirection.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum GfxDirection
	{
		Down,
		East,
		Left,
		North,
		Right,
		South,
		Up,
		West,
		down,
		left,
		right,
		up
	}
}
