/*
 * Event data that names the page whose stored values changed.
 */
using System;

namespace TargetWizard.TargetPages.PageService
{
    public class WizardPageValueEventArgs : EventArgs
    {
        public WizardPageValueEventArgs(string pageId)
        {
            // A null id is rejected first, then an empty or whitespace id; for example, "  "
            // throws ArgumentException.
            PageId = pageId ?? throw new ArgumentNullException(nameof(pageId));
            if (string.IsNullOrWhiteSpace(pageId))
            {
                throw new ArgumentException("Argument must not be empty or whitespace.", nameof(pageId));
            }
        }

        public string PageId { get; }
    }
}
