// Stands in for the host framework's ISystemInstanceRequiresInitialization.

namespace PELTELOR.ElreVia.Core.Components
{
	public interface ISystemInstanceRequiresInitialization
	{
		void OnAllSystemInstancesAvailable();
	}
}
