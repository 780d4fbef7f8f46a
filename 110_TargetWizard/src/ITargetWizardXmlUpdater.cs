/*
 * Writes a target model's choices into the wizard XML element.
 */
using TargetWizard.TargetModels;
using System.Xml.Linq;

namespace TargetWizard
{
    public interface ITargetWizardXmlUpdater
    {
        void UpdateXML(ITargetModel targetModel, XElement wizardXml);
    }
}
