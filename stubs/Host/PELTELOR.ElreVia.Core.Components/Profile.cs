// Stands in for the host framework's Profile: it holds the plug-in version constraints that are set on it.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
	public class Profile
	{
		public IDictionary<Guid, VersionConstraint> VersionConstraints { get; } = new Dictionary<Guid, VersionConstraint>();

		public VersionConstraint GetVersionConstraint(Guid guidPlugIn)
		{
			VersionConstraint constraint;
			return VersionConstraints.TryGetValue(guidPlugIn, out constraint) ? constraint : null;
		}
	}
}
