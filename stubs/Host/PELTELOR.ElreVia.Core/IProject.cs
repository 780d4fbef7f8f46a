// Stands in for the host framework's IProject.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public interface IProject
	{
		int Handle { get; }

		System.Guid ActiveApplication { get; }

		bool GetProfile(out Profile profile, out string stProfileName);
	}
}
