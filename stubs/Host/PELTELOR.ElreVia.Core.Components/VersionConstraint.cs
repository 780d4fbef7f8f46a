// Stands in for the host framework's VersionConstraint.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
	public abstract class VersionConstraint
	{
		public abstract Version FindVersionFast(IEnumerable<Version> versions);

		/// <summary>
		/// Reads the text that a constraint's ToString gives: "newest", "1.2-1.5" or "1.2".
		/// </summary>
		public static VersionConstraint Parse(string stText)
		{
			if (stText == "newest")
				return new NewestVersionConstraint();
			string[] parts = stText.Split('-');
			return parts.Length == 2 ? new NewestBetweenVersionConstraint(new Version(parts[0]), new Version(parts[1])) : (VersionConstraint)new ExactVersionConstraint(new Version(stText));
		}
	}
}
