// Stands in for the device-diagram editor's wizard step (not in the repository) that creates MainPrg: the body comes from the plug-ins' MainPrg providers.
namespace Evsatro.DiagramEditor.Wizard
{
    using System.Collections.Generic;
    using System.Linq;
    using CdsObjectsHelper.Objects;
    using CdsObjectsHelper.Pous.Services;
    using CodeBase;
    using CodeBase.Enuns;
    using Evsatro.Utilities;
    using TargetWizard;

    /// <summary>
    /// The target-wizard action that adds MainPrg below the application of a new project whose
    /// target a MainPrg provider matches: the product's MainPrg declaration, and the body the
    /// provider gives for the wizard's redundancy (a redundant project holds the primary CPU).
    /// Other targets get no MainPrg.
    /// </summary>
    internal class CreateMainPrg : ITargetWizardAction
    {
        private readonly IFinder finder;
        private readonly IEnumerable<IMainPrgImplementationProvider> providers;
        private readonly ITargetWizardRedundancyInfo redundancyInfo;
        private readonly IAddNewPouToProject addNewPouToProject;

        public CreateMainPrg(IFinder finder, IReadOnlyList<IMainPrgImplementationProvider> providers, ITargetWizardRedundancyInfo redundancyInfo, IAddNewPouToProject addNewPouToProject)
        {
            this.finder = finder;
            this.providers = providers;
            this.redundancyInfo = redundancyInfo;
            this.addNewPouToProject = addNewPouToProject;
        }

        public void Execute()
        {
            IMainPrgImplementationProvider provider = providers.FirstOrDefault(candidate => candidate.Match(finder.PlcDeviceIdentification));
            if (provider == null)
            {
                return;
            }

            RedundancyInfoEnum redundancy = redundancyInfo.IsRedundant ? RedundancyInfoEnum.Primary : RedundancyInfoEnum.NotRedundant;
            addNewPouToProject.Execute(null, CommonCode.MainPrg, ProductInformationInfo.MainPrgInterface, provider.GetImplementation(redundancy));
        }
    }
}
