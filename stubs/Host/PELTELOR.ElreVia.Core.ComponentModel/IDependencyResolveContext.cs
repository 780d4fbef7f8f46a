// Stands in for the host framework's IDependencyResolveContext: the profile that plug-in dependencies are resolved against.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IDependencyResolveContext
	{
		Profile Profile { get; }
	}
}
