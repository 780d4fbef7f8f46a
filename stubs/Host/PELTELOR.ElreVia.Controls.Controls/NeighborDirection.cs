// Stands in for the host framework's NeighborDirection.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum NeighborDirection
	{

	}
}
