/*
 * Registers this family's services. The CPU module type provider is transient, so each resolution
 * builds a new one that does its own repository lookup. Finder and module services are added for
 * the INextoXFTag set.
 */
namespace NextoXF
{
	using PELTELOR.ElreVia.Core.Components;
	using DependencyInjection;
	using NextoSet;
	using NextoSystem.CpuConnectors;

	[TypeGuid("{061273C1-35D7-4858-906D-0055A24B4790}")]
	internal class ServiceInitializerForNextoXF : IServiceInitializer
	{
		public void Initialize(IServiceBuilder builder)
		{
			builder.TransientServices.AddAs<INextoCpuModuleTypeProvider>().Service<CpuConnectors.ProvideNextoCpuModuleTypeForNextoXF>();

			builder.
				AddNextoFinderFor<INextoXFTag>().
				AddNextoModulesFor<INextoXFTag>();
		}
	}
}
