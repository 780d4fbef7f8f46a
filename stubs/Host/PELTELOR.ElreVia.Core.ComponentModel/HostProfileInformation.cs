// Stands in for the host framework's active profile: the profile the environment runs with; its name is what is set on it.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.ComponentModel.IProfileInformation")]
	public class HostProfileInformation : IProfileInformation
	{
		public string ProfileName { get; set; } = "ELREVIA";

		public Profile Profile { get; set; } = new Profile();
	}
}
