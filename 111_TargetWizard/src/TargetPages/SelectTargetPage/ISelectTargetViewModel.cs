using System;

using TargetWizard.TargetPages.SelectTargetPage.TargetEntries;

namespace TargetWizard.TargetPages.SelectTargetPage
{
    /// <summary>
    /// Target select page.
    /// </summary>
    public interface ISelectTargetViewModel : IWizardPage
    {
        /// <summary>
        /// Is triggered as soon as a new target type has been selected.
        /// </summary>
        event EventHandler TargetSelectedChanged;

        /// <summary>
        /// Gets or sets the selected target.
        /// </summary>
        ITargetEntry SelectedTarget { get; set; }
    }
}
