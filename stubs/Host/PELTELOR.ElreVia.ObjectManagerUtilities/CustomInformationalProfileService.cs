// Stands in for the host framework's custom informational profile service: the profiles the user added for saving in their format; it holds the ones added to it (none by default).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public class CustomInformationalProfileService : ICustomInformationalProfileService
	{
		public ProfileList Profiles { get; } = new ProfileList();

		public IEnumerable<string> ProfileNames
		{
			get { return Profiles.GetProfiles(); }
		}

		/// <summary>
		/// Throws when no profile has the name.
		/// </summary>
		public Profile GetProfile(string stProfileName)
		{
			return Profiles.GetProfile(stProfileName);
		}
	}
}
