/*
 * Read-only view of an SCL file: the parsed XDocument, an XmlNamespaceManager for resolving
 * prefixed queries, and the source path.
 */
namespace MMS.Client.SCLs
{
    public interface ISCLDocument
    {
        global::System.Xml.Linq.XDocument SCLXdocument { get; }

        global::System.Xml.XmlNamespaceManager NamespaceManager { get; }

        string SCLFilePath { get; }
    }
}
