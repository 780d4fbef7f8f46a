// Stands in for the host framework's DiffState: its values are those of the script engine's ObjectDifferences (102 converts one into the other by value).
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public enum DiffState
	{
		Equal = 0,
		Added = 1,
		Deleted = 2,
		Changed = 1 << 2,
		Moved = 1 << 3,
		PropertiesChanged = 1 << 5,
		ExecutionOrderChanged = 1 << 7,
		None = Equal
	}
}
