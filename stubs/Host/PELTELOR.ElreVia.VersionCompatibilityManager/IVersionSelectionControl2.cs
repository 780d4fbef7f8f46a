// Stands in for the host framework's IVersionSelectionControl2.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionSelectionControl2 : IVersionSelectionControl
	{
		Guid Provider { get; }
	}
}
