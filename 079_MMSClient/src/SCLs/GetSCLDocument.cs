/*
 * Builds an SCLDocument from the given file path, adding no other logic.
 */
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client.SCLs
{
  [TypeGuid("{D852E6E3-2371-4D13-8BBC-D38C3ABC5712}")]
  public class GetSCLDocument : IGetSCLDocument
  {
    public ISCLDocument Execute(string sclFilePath)
    {
      return new SCLDocument(sclFilePath);
    }
  }
}
