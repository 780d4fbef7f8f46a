// Stands in for the device-diagram editor's service registrations (not in the repository): its target-wizard action that creates MainPrg.
namespace Evsatro.DiagramEditor
{
    using DependencyInjection;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Registers the diagram editor's target-wizard action, which the new-project wizard runs with
    /// the other plug-ins' actions.
    /// </summary>
    [TypeGuid("{8DDF2178-5E57-44BD-B18F-3812D91F5653}")]
    internal class ServiceInitializerForDiagramEditor : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            builder.TransientServices
                .AddAs<TargetWizard.ITargetWizardAction>().Service<Wizard.CreateMainPrg>();
        }
    }
}
