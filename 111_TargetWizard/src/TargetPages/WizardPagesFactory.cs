/*
 * Creates the wizard's pages: target selection, programs, and an optional fieldbus page. The
 * fieldbus page is built only when the fieldbus manager produces a fieldbus with at least one
 * entry port for the chosen model. Otherwise the Try method returns false so the caller can leave
 * that page out.
 */
namespace TargetWizard.TargetPages
{
    using CommunityToolkit.Diagnostics;
    using static global::TargetWizard.AP;
    using global::TargetWizard.Fieldbuses;
    using global::TargetWizard.TargetModels;
    using global::TargetWizard.TargetPages.FieldbusWizardPage;
    using global::TargetWizard.TargetPages.ProgramsWizardPage;
    using global::TargetWizard.TargetPages.SelectTargetPage;

    internal class WizardPagesFactory : IWizardPagesFactory
    {
        private readonly IWizardFieldbusManager wizardFieldbusManager;

        /// <summary>
        /// Takes the fieldbus manager from Deps. The other constructor accepts one directly.
        /// </summary>
        public WizardPagesFactory() : this(Deps.WizardFieldbusManager)
        {
        }

        public WizardPagesFactory(IWizardFieldbusManager wizardFieldbusManager)
        {
            Guard.IsNotNull(wizardFieldbusManager, nameof(wizardFieldbusManager));

            this.wizardFieldbusManager = wizardFieldbusManager;
        }

        public bool TryCreateFieldbusPage(ITargetModel targetModel, out IWizardPage fieldbusPage)
        {
            var fieldbus = wizardFieldbusManager.CreateFieldbus(targetModel);
            // A null fieldbus and one with no entry ports are treated the same way: the result is
            // false and the out page is null.
            if (fieldbus == null || fieldbus.EntryPorts.Count == 0)
            {
                fieldbusPage = null;
                return false;
            }

            var viewModel = new FieldbusViewModel(targetModel, fieldbus);
            fieldbusPage = new FieldbusPage(viewModel);

            return true;
        }

        public IWizardPage CreateProgramsPage(ITargetModel targetModel)
        {
            return new ProgramsPage(targetModel);
        }

        public IWizardPage CreateSelectTargetPage()
        {
            return new SelectTargetViewModel();
        }
    }
}
