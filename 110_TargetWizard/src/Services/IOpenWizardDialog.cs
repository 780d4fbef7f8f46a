/*
 * Runs the wizard dialog and returns its result as an XML document.
 */
using System.Xml.Linq;

namespace TargetWizard.Services
{
  public interface IOpenWizardDialog
  {
    XDocument Execute();
  }
}
