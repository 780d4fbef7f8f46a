// Stands in for the host framework's IDependency: a plug-in's need of another plug-in.

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IDependency
	{
		string ToString(bool bVerbose);

		DependencyResolveResult Resolve(IDependencyResolveContext context);
	}
}
