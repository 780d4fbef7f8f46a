// Stands in for the host framework's NewestBetweenVersionConstraint: it accepts the newest of the versions from the lowest to the highest one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
	public class NewestBetweenVersionConstraint : VersionConstraint
	{
		public NewestBetweenVersionConstraint(Version lowest, Version highest)
		{
			Lowest = lowest;
			Highest = highest;
		}

		public Version Lowest { get; }

		public Version Highest { get; }

		public override Version FindVersionFast(IEnumerable<Version> versions)
		{
			return versions.Where(v => v >= Lowest && v <= Highest).DefaultIfEmpty().Max();
		}

		public override bool Equals(object obj)
		{
			NewestBetweenVersionConstraint other = obj as NewestBetweenVersionConstraint;
			return other != null && other.Lowest == Lowest && other.Highest == Highest;
		}

		public override int GetHashCode()
		{
			return Lowest.GetHashCode() ^ Highest.GetHashCode();
		}

		public override string ToString()
		{
			return Lowest + "-" + Highest;
		}
	}
}
