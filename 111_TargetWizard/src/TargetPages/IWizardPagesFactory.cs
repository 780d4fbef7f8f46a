using TargetWizard.Programs;
using TargetWizard.Programs.Services;
using TargetWizard.TargetModels;
using TargetWizard.TargetPages.ProgramsWizardPage;
using TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels;

using PELTELOR.ElreVia.Core;

using CodingIntegrityHelpers;

namespace TargetWizard.TargetPages
{
    /// <summary>
    /// Factory for loading wizard pages.
    /// </summary>
    public interface IWizardPagesFactory
    {
        /// <summary>
        /// Creates a fieldbus wizard page for the connected devices. The page containts devices which can be filtered by the user.
        /// </summary>
        /// <param name="targetModel">The selected target model.</param>
        /// <param name="fieldbusPage">The fieldbus page </param>
        /// <returns>True, if a fieldbus page was created, other wise false.</returns>
        bool TryCreateFieldbusPage(ITargetModel targetModel, [NotNullWhen(true)] out IWizardPage? fieldbusPage);

        /// <summary>
        /// Creates the select target page. This page is typical the first page in the target wizard.
        /// </summary>
        IWizardPage CreateSelectTargetPage();

        /// <summary>
        /// Create the program wizard page.
        /// </summary>
        IWizardPage CreateProgramsPage(ITargetModel targetModel);
    }
}
