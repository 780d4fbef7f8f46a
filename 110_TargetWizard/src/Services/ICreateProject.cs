/*
 * Creates a project at a file path from the wizard XML document.
 */
using PELTELOR.ElreVia.Core;
using System.Xml.Linq;

namespace TargetWizard.Services
{
  public interface ICreateProject
  {
    IProject Execute(string projectFilePath, XDocument wizardXmlDoc);
  }
}
