/*
 * Registers per-tag finders and module lookups as scoped services, each built through its factory
 * when first resolved in a scope. AddNextoModulesFor resolves INextoFinder<TNextoTag> from the
 * same repository, so AddNextoFinderFor must also be registered for that tag before the modules
 * service can be resolved. Both methods return the builder for chaining.
 */
using DependencyInjection;
using NetExtensions;

namespace NextoSet
{
    public static class ServiceBuilderExtensions
    {
        public static IServiceBuilder AddNextoFinderFor<TNextoTag>(this IServiceBuilder builder)
            where TNextoTag : INextoTag
        {
            Contracts.RequireArgNotNull(builder, nameof(builder));

            builder.ScopedServices.Add<INextoFinder<TNextoTag>>(
                    serviceRepository => serviceRepository.GetService<INextoFinderFactory>().Create<TNextoTag>());

            return builder;
        }

        public static IServiceBuilder AddNextoModulesFor<TNextoTag>(this IServiceBuilder builder)
            where TNextoTag : INextoTag
        {
            Contracts.RequireArgNotNull(builder, nameof(builder));

            builder.ScopedServices.Add<INextoModules<TNextoTag>>(serviceRepository =>
            {
                var factory = serviceRepository.GetService<INextoModulesFactory>();
                var finder = serviceRepository.GetService<INextoFinder<TNextoTag>>();
                // The generic Create overload matches here because finder is typed
                // INextoFinder<TNextoTag>, which yields the INextoModules<TNextoTag> this
                // registration requires.
                return factory.Create(finder);
            });
            return builder;
        }
    }
}
