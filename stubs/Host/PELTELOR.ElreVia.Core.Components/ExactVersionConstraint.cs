// Stands in for the host framework's ExactVersionConstraint: it accepts only its one version.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
	public class ExactVersionConstraint : VersionConstraint
	{
		public ExactVersionConstraint(Version version)
		{
			Version = version;
		}

		public Version Version { get; }

		public override Version FindVersionFast(IEnumerable<Version> versions)
		{
			return versions.FirstOrDefault(v => v == Version);
		}

		public override bool Equals(object obj)
		{
			ExactVersionConstraint other = obj as ExactVersionConstraint;
			return other != null && other.Version == Version;
		}

		public override int GetHashCode()
		{
			return Version != null ? Version.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return Version != null ? Version.ToString() : string.Empty;
		}
	}
}
