using System.Collections.Generic;

using TargetWizard.TargetPages.SelectTargetPage.TargetEntries;

namespace TargetWizard.TargetPages.SelectTargetPage.Factories
{
    /// <summary>
    /// Provides factory methods for target wizard entries.
    /// </summary>
    public interface ITargetWizardEntriesFactory
    {
        /// <summary>
        /// Creates target wizard entries from all registered targets.
        /// </summary>
        IEnumerable<ITargetEntry> Create();
    }
}
