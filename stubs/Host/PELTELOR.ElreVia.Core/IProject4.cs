// Stands in for the host framework's IProject4.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public interface IProject4 : IProject
	{
		bool Save(Profile profile, string stProfileName);
	}
}
