/*
 * Registers the scoped target-check service, plus the finder and module services for the
 * INextoVickieTag tag, with the service builder.
 */
using PELTELOR.ElreVia.Core.Components;

using DependencyInjection;

using NextoSet;

using NextoVickie.Services;

namespace NextoVickie {
	[TypeGuid("{29E2A662-D362-47AC-B32E-EAC1BC4DC781}")]
	internal class ServiceInitializerForNextoVickie : IServiceInitializer {
		public void Initialize(IServiceBuilder builder) {
			_ = builder.ScopedServices.Add<IIsNextoVickieTarget, IsNextoVickieTarget>();

			_ = builder
				.AddNextoFinderFor<INextoVickieTag>()
				.AddNextoModulesFor<INextoVickieTag>();
		}
	}
}
