/*
 * Registers Hadron's implementations with the dependency-injection builder. These are transient
 * wizard providers, actions and program creators, a scoped redundancy-info service for the target
 * wizard, a singleton for common OEM features, and a finder for INextoHXTag tags.
 */
using PELTELOR.ElreVia.Core.Components;
using DependencyInjection;
using Hadron.VickieDevices;
using NextoVickie;
using NextoSet;
using Evsatro.DiagramEditor.Wizard;
using Evsatro.DiagramEditor.Wizard.Programs;

namespace Hadron
{
    [TypeGuid("{1DB15F36-C032-494E-8177-A731F04EA89B}")]
    internal class ServiceInitializerForHadron : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            // NextoSystemProgramsInitializerForHadron is registered under two interfaces. It
            // serves as both the Nexto system programs initializer and the target wizard programs
            // initializer.
            builder.TransientServices.AddAs<IMainPrgImplementationProvider>().Service<Hadron.Wizard.MainPrgImplementationProvider>()
                .AddAs<NextoSystem.Wizard.Actions.INextoSystemTargetWizardAction>().Service<Hadron.Wizard.Actions.TargetWizardActionForNextoHx>()
                .AddAs<Veltebex.Hadron.Wizard.Actions.INextoHxTargetWizardAction>().Service<Hadron.Wizard.Actions.AddHadronPous>()
                .AddAs<TargetWizard.Programs.IProgramsCreator>().Service<Hadron.Wizard.Programs.ProgramsCreatorForHadron>()
                .AddAs<INextoSystemProgramsInitializer>().Service<Hadron.Wizard.Programs.NextoSystemProgramsInitializerForHadron>()
                .AddAs<TargetWizard.Programs.IProgramsInitializer>().Service<Hadron.Wizard.Programs.NextoSystemProgramsInitializerForHadron>();

            ((IServiceBuilderForLifetime)builder.ScopedServices)
                .Add<ITargetWizardRedundancyInfo, TargetWizardRedundancyInfo>();

            builder.SingletonServices
                .Add<Evsatro.DiagramEditor.OemSettings.IOemCommonFeatures, Evsatro.DiagramEditor.OemSettings.OemCommonFeatures>();

            builder.AddNextoFinderFor<INextoHXTag>();
        }
    }
}
