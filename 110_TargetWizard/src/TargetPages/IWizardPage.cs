/*
 * A wizard page with a name, an id, two WPF controls and an XML update step.
 */
using System.Windows.Controls;
using System.Xml.Linq;

namespace TargetWizard.TargetPages
{
    public interface IWizardPage
    {
        string Name { get; }

        string Id { get; }

        Control Control { get; }

        Control Information { get; }

        void UpdateXML(XElement wizardXml);
    }
}
