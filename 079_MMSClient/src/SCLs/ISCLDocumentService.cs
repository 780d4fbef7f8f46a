/*
 * Contract for XML edits between an imported ISCLDocument and a created SCD XDocument. It reads
 * elements by path; adds data template types, IEDs and connected access points under a new IED
 * name; removes them by IED name; and reorders root elements.
 */
namespace MMS.Client.SCLs
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface ISCLDocumentService
    {
        IList<XElement> GetImportedElements(ISCLDocument sclDocument, string elementPath);

        void ReorderRootElements(XDocument newScd);

        void AddOrReplaceXElement(XElement parentXelement, XElement newXelement, XName xName, string currentAttributeValue, string attribute);

        void AddDataTemplateTypes(ISCLDocument sclDocument, XDocument createdScd);

        void AddIEDs(ISCLDocument sclDocument, XElement iedImportedXelement, XDocument createdScd, string newIedName);

        void AddConnectedAPs(ISCLDocument sclDocument, XDocument createdScd, string newIedName);

        void RemoveConnectedApByIedName(ISCLDocument sclDocument, string iedName);

        void RemoveIED(XElement parentXelement, string iedName);

        XElement GetConnectedApByIedName(ISCLDocument sclDocument, string iedName);

        /// <summary>
        /// Returns a path string rather than elements; GetImportedElements is the member here that
        /// takes a string element path.
        /// </summary>
        string GetSubNetworkElementPath();
    }
}
