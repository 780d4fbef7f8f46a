/*
 * Registers the module and finder factories as scoped services, and the set repository as a
 * singleton taken from AP.Deps.
 */
using PELTELOR.ElreVia.Core.Components;
using DependencyInjection;

namespace NextoSet
{
    [TypeGuid("{0927CDD0-5FD5-4AF5-A5F1-9A904378CEDF}")]
    internal class ServiceInitializerForNextoSet : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            builder
                .ScopedServices
                .Add<INextoModulesFactory, NextoModulesFactory>()
                .Add<INextoFinderFactory, NextoFinderFactory>();

            // The factory returns the repository held by AP.Deps instead of building a new one, so
            // container users and AP.Deps callers share the same cached sets.
            builder
                .SingletonServices
                .Add<INextoSetRepository>(_ => AP.Deps.NextoSetRepository);
        }
    }
}
