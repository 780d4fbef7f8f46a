/*
 * Registers the host's occurrence registry service as a singleton with the DI builder; the factory
 * reads it from AP.Deps when invoked.
 */
using PELTELOR.ElreVia.Core.Components;
using DependencyInjection;
using License.OccurrenceRegistry;

namespace License {
	[TypeGuid("{95F1BB27-6AE5-448E-9F54-BA843AB5EEB7}")]
	internal class ServiceInitializerForLicense : IServiceInitializer {

		public void Initialize(IServiceBuilder builder) => builder.SingletonServices.Add<IOccurrenceRegistryService>(_ => AP.Deps.OccurrenceRegistryService);
	}
}
