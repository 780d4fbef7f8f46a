// Stands in for the host framework's IDiffEngine3.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IDiffEngine3
	{
	}
}
