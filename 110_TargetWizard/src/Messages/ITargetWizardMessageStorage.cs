/*
 * Collects wizard messages, each tagged with a severity.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace TargetWizard.Messages
{
    public interface ITargetWizardMessageStorage
    {
        void AddMessage(Severity severity, string message);
    }
}
