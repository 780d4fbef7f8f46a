using TargetWizard;

namespace Evsatro.DiagramEditor.Wizard
{
    /// <summary>
    /// Reads from the wizard settings whether the project the target wizard creates is redundant.
    /// </summary>
    internal class TargetWizardRedundancyInfo : ITargetWizardRedundancyInfo
    {
        private readonly ITargetWizardXmlProvider xmlProvider;

        public TargetWizardRedundancyInfo(ITargetWizardXmlProvider xmlProvider)
        {
            this.xmlProvider = xmlProvider;
        }

        public bool IsRedundant => bool.TryParse(xmlProvider.GetStringAttribute("./@Redundant", "false"), out bool redundant) && redundant;
    }
}
