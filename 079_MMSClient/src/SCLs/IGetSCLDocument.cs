/*
 * Contract opening an SCL file path as an ISCLDocument.
 */
namespace MMS.Client.SCLs
{
    public interface IGetSCLDocument
    {
        ISCLDocument Execute(string sclFilePath);
    }
}
