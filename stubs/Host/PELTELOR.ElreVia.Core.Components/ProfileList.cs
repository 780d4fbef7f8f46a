// Stands in for the host framework's profile list: it holds the profiles that are added to it by name, and, once the plug-in cache has set its Folder, the profiles saved there ("{name}.profile", a line "guid=constraint" for each plug-in, ";extension" marking an extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
	public class ProfileList
	{
		public IDictionary<string, Profile> Profiles { get; } = new Dictionary<string, Profile>();

		/// <summary>
		/// The folder the profiles are saved in, or null to keep them in memory only.
		/// </summary>
		public string Folder { get; set; }

		/// <summary>
		/// Throws when no profile has the name.
		/// </summary>
		public Profile GetProfile(string stProfileName)
		{
			Profile profile;
			if (stProfileName != null && !Profiles.ContainsKey(stProfileName) && Folder != null && File.Exists(PathOf(stProfileName)))
				Profiles[stProfileName] = Load(PathOf(stProfileName));
			if (stProfileName == null || !Profiles.TryGetValue(stProfileName, out profile))
				throw new ArgumentException("No profile is named " + stProfileName, "stProfileName");
			return profile;
		}

		public string[] GetProfiles()
		{
			IEnumerable<string> saved = Folder != null && Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.profile").Select(Path.GetFileNameWithoutExtension) : Enumerable.Empty<string>();
			return Profiles.Keys.Union(saved).ToArray();
		}

		/// <summary>
		/// Adds an empty profile of the name.
		/// </summary>
		public Profile CreateProfile(string stProfileName)
		{
			Profile profile = new Profile();
			Profiles[stProfileName] = profile;
			return profile;
		}

		public void SaveProfile(string stProfileName, Profile profile)
		{
			Profiles[stProfileName] = profile;
			if (Folder == null)
				return;
			Directory.CreateDirectory(Folder);
			File.WriteAllLines(PathOf(stProfileName), profile.GetEntries().Select(guid => guid + "=" + profile.GetVersionConstraint(guid) + (profile.Extensions.Contains(guid) ? ";extension" : string.Empty)));
		}

		private string PathOf(string stProfileName)
		{
			return Path.Combine(Folder, stProfileName + ".profile");
		}

		private static Profile Load(string stPath)
		{
			Profile profile = new Profile();
			foreach (string stLine in File.ReadAllLines(stPath).Where(l => l.Contains("=")))
			{
				Guid guid = new Guid(stLine.Substring(0, stLine.IndexOf('=')));
				string[] value = stLine.Substring(stLine.IndexOf('=') + 1).Split(';');
				profile.SetVersionConstraint(guid, VersionConstraint.Parse(value[0]));
				profile.SetExtension(guid, value.Contains("extension"));
			}
			return profile;
		}
	}
}
