using TargetWizard.TargetModels;

namespace TargetWizard.TargetPages.SelectTargetPage.TargetEntries
{
    /// <summary>
    /// Represents a target entry on the first target wizard page.
    /// </summary>
    public interface ITargetEntry
    {
        /// <summary>
        /// Several name variants exist so the page can show short, detailed and series or model
        /// labels separately.
        /// </summary>
        string Name { get; }

        string ShortName { get; }

        string DetailedName { get; }

        string DisplayNameSeries { get; }

        string DisplayNameModel { get; }

        /// <summary>
        /// Text explaining why a target cannot be chosen on the select page.
        /// </summary>
        string UnavailableReason { get; }

        string Information { get; }

        /// <summary>
        /// Gets the target model used for the wizard.
        /// </summary>
        ITargetModel Model { get; }
    }
}
