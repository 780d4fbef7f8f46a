// Stands in for the host framework's DockingPosition.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public enum DockingPosition
	{
		Float, Left, Right, Top, Bottom, Fill, Undocked,
		Document,
		Center,
		Memory,
		All = 4,
		Border,
		CenterLeftRight
	}
}
