// Stands in for the host framework's IVersionCompatibilityManager3.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionCompatibilityManager3 : IVersionCompatibilityManager2
	{
	}
}
