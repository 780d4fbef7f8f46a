/*
 * Exposes the wizard XML provider and a completion event, paired with a method that takes the
 * sender to raise it.
 */
using System;

namespace TargetWizard
{
    public interface ITargetWizardMonitor
    {
        ITargetWizardXmlProvider WizardXmlProvider { get; }

        event EventHandler WizardProjectCompleted;

        void SendWizardProjectCompleted(object sender);
    }
}
