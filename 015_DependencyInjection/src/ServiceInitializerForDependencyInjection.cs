/*
 * Registers this module's own services into the builder while the service provider is being
 * created.
 */
using PELTELOR.ElreVia.Core.Components;
using DependencyInjection.Services;

namespace DependencyInjection
{
    [TypeGuid("{08F941F8-181E-4400-80D3-DB99C2D813E4}")]
    internal class ServiceInitializerForDependencyInjection : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            // TService is inferred as IServiceRepository, so resolving it yields the new
            // ServiceRepository wrapper built around the resolving provider.
            builder.TransientServices.Add(s => s);
            builder.ScopedServices
                .AddFromServiceStore<IScopedValues>()
                .Add<IScopedServiceStore, ScopedServiceStore>();
            builder.SingletonServices
                .Add<IRunReferencedScope>(_ => AP.Deps.RunReferencedScope);
        }
    }
}
