// Stands in for the host framework's profile list: it holds the profiles that are added to it by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
	public class ProfileList
	{
		public IDictionary<string, Profile> Profiles { get; } = new Dictionary<string, Profile>();

		/// <summary>
		/// Throws when no profile has the name.
		/// </summary>
		public Profile GetProfile(string stProfileName)
		{
			Profile profile;
			if (stProfileName == null || !Profiles.TryGetValue(stProfileName, out profile))
				throw new ArgumentException("No profile is named " + stProfileName, "stProfileName");
			return profile;
		}

		public string[] GetProfiles()
		{
			return Profiles.Keys.ToArray();
		}
	}
}
