/*
 * Adds a target from wizard XML to a project handle, returning its reference.
 */
using CodeObject;
using System.Xml.Linq;

namespace TargetWizard.Services
{
  public interface IAddTarget
  {
    ObjectRef Execute(int projectHandle, XDocument wizardXmlDoc);
  }
}
