using PELTELOR.ElreVia.Core.Components;

using DependencyInjection;

using NextoSet;

using NextoSystem.CpuConnectors.Services;

namespace NextoSystem
{
    /// <summary>
    /// Registers the services of the whole controller system, whose finder looks at the device
    /// sets of every tag.
    /// </summary>
    [TypeGuid("{2E41A3C6-7844-452D-BF9F-AC3B6FCCD656}")]
    internal class ServiceInitializerForNextoSystem : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            builder.ScopedServices
                .Add<INextoFinder>(services => services.GetService<INextoFinderFactory>().Create<INextoTag>())
                .Add<IGetNextoCpuComConnectors, GetNextoCpuComConnectors>();

            builder.TransientServices
                .AddAs<TargetWizard.ITargetWizardAction>().Service<Wizard.Actions.TargetWizardActionForNextoSystem>();
        }
    }
}
