/*
 * Loads an SCL file into an XDocument on construction and binds the prefix scl to the root
 * element's namespace. This lets XPath such as /scl:SCL/scl:IED work whatever namespace the file
 * declares. Load errors reach the caller.
 */
using System.Xml;
using System.Xml.Linq;

namespace MMS.Client.SCLs;

public class SCLDocument : ISCLDocument
{
    public SCLDocument(string sclFilePath)
    {
        Load(sclFilePath);
    }

    public string SCLFilePath { get; private set; }
    public XDocument SCLXdocument { get; private set; }
    public XmlNamespaceManager NamespaceManager { get; private set; }

    private void Load(string sclFilePath)
    {
        SCLFilePath = sclFilePath;
        var xDocument = XDocument.Load(SCLFilePath);
        SCLXdocument = xDocument;
        var namespaceManager = new XmlNamespaceManager(new NameTable());
        namespaceManager.AddNamespace("scl", SCLXdocument.Root.Name.NamespaceName);
        NamespaceManager = namespaceManager;
    }
}
