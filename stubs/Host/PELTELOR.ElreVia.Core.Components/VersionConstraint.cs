// Stands in for the host framework's VersionConstraint.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
	public abstract class VersionConstraint
	{
		public abstract Version FindVersionFast(IEnumerable<Version> versions);
	}
}
