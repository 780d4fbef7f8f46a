// Stands in for the host framework's IDependencyInjectable.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IDependencyInjectable
	{
		void InjectionComplete();
	}
}
