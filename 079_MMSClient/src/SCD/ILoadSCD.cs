/*
 * Contract loading an XDocument from a file path string.
 */
namespace MMS.Client.SCD
{
    using System.Xml.Linq;

    public interface ILoadSCD
    {
        XDocument Execute(string filePath);
    }
}
