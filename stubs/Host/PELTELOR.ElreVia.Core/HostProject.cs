// Stands in for the host framework's project: it holds the handle and the profile that are set on it.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public class HostProject : IProject
	{
		public int Handle { get; set; }

		public System.Guid ActiveApplication { get; set; }

		public Profile Profile { get; set; }

		public string ProfileName { get; set; }

		public bool GetProfile(out Profile profile, out string stProfileName)
		{
			profile = Profile;
			stProfileName = ProfileName;
			return profile != null;
		}
	}
}
