// Stands in for the host framework's DiffState.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public enum DiffState
	{
		Equal,
		Added,
		Deleted,
		Changed,
		ExecutionOrderChanged,
		Moved,
		None,
		PropertiesChanged
	}
}
