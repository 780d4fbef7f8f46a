// Stands in for the host framework's NewestVersionConstraint: it accepts the newest of the versions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
	public class NewestVersionConstraint : VersionConstraint
	{
		public override Version FindVersionFast(IEnumerable<Version> versions)
		{
			return versions.Max();
		}

		public override string ToString()
		{
			return "newest";
		}
	}
}
