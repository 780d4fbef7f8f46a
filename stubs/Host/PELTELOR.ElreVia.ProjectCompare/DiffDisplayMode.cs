// Stands in for the host framework's DiffDisplayMode.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public enum DiffDisplayMode
	{
		SideBySide,
		SingleView
	}
}
