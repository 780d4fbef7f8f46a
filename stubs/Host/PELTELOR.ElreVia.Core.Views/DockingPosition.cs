// Stands in for the host framework's DockingPosition.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public enum DockingPosition
	{
		Float, Left, Right, Top, Bottom, Fill, Undocked,
		Document,
	}
}
