/*
 * Edits SCD XML documents with pieces taken from an imported SCL document. IEDs, ConnectedAPs and
 * data type templates are copied in, each replacing an element with the same key attribute or
 * appended otherwise. Lookups in the source use XPath with the document's scl prefix, while edits
 * on the target use the fixed IEC 61850 SCL namespace. ReorderRootElements then moves IEDs ahead
 * of DataTypeTemplates and groups the templates by type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;

namespace MMS.Client.SCLs;

[TypeGuid("{E1CE38DD-60EE-4712-B7C4-529FC846FDD7}")]
public class SCLDocumentService : ISCLDocumentService
{
    public IList<XElement> GetImportedElements(ISCLDocument sclDocument, string elementPath)
    {
        return sclDocument
            .SCLXdocument.XPathSelectElements(elementPath, sclDocument.NamespaceManager)
            .ToList();
    }

    public void AddIEDs(ISCLDocument sclDocument, XElement iedImportedXelement, XDocument createdScd, string newIedName)
    {
        // Keyed on the name attribute: an IED already in the SCD under newIedName is replaced,
        // otherwise the copy is appended to the root.
        AP.Deps.SCLDocumentService.AddOrReplaceXElement(createdScd.Root, iedImportedXelement, sclNameSpace + "IED", newIedName, "name");
    }

    public void AddOrReplaceXElement(XElement parentXelement, XElement newXelement, XName xName,
        string currentAttributeValue, string attribute)
    {
        // Only the first child with that key matches; a child lacking the attribute compares as
        // null, so it matches only a null key.
        var existingElement = parentXelement
            .Elements(xName)
            .FirstOrDefault(e => (string)e.Attribute(attribute) == currentAttributeValue);

        // Both branches insert a copy made by the XElement copy constructor, so newXelement stays
        // in its source document unchanged.
        if (existingElement == null)
        {
            // Add a new element if it doesn't exist
            parentXelement.Add(new XElement(newXelement));
            return;
        }

        // Replace the existing element
        existingElement.ReplaceWith(new XElement(newXelement));
    }

    public void ReorderRootElements(XDocument newScd)
    {
        var dataTypeTemplates = newScd.Root.Element(sclNameSpace + "DataTypeTemplates");
        // Without DataTypeTemplates there is no anchor for the IEDs, so nothing is reordered.
        if (dataTypeTemplates == null)
        {
            return;
        }

        ReorderIeds(newScd, dataTypeTemplates);
        ReorderDataTemplates(dataTypeTemplates);
    }

    public void AddDataTemplateTypes(ISCLDocument sclDocument, XDocument createdScd)
    {
        // Each template type is copied separately, keyed by its id attribute.
        foreach (var name in dataTemplateTypes)
        {
            var path = "/scl:SCL/scl:DataTypeTemplates/scl:" + name;
            var newElements = GetImportedElements(sclDocument, path);
            AddDataTemplateTypes(createdScd, newElements, sclNameSpace + name);
        }
    }

    public void AddConnectedAPs(ISCLDocument sclDocument, XDocument createdScd, string newIedName)
    {
        var newConnectedAp = GetConnectedApByIedName(sclDocument, newIedName);
        if (newConnectedAp == null)
        {
            return;
        }

        var iedName = newConnectedAp.Attribute("iedName")?.Value;
        // Only the first SubNetwork of the target SCD receives the ConnectedAP.
        var subNetwork = createdScd.XPathSelectElement(GetSubNetworkElementPath(), sclDocument.NamespaceManager);
        AP.Deps.SCLDocumentService.AddOrReplaceXElement(subNetwork, newConnectedAp, sclNameSpace + "ConnectedAP", iedName, "iedName");
    }

    public XElement GetConnectedApByIedName(ISCLDocument sclDocument, string iedName)
    {
        foreach (var connectedAps in sclDocument
                     .SCLXdocument.XPathSelectElements(GetSubNetworkElementPath(), sclDocument.NamespaceManager))
        {
            var connectedApPath = "./scl:ConnectedAP";
            var allConnectedAps = connectedAps
                .XPathSelectElements(connectedApPath, sclDocument.NamespaceManager)
                .ToList();
            // Only the first SubNetwork that has any ConnectedAP is searched. If the IED's
            // ConnectedAP sits in a later SubNetwork, or no SubNetwork has one, null is returned.
            if (allConnectedAps is { } && allConnectedAps.Any())
            {
                return GetConnectedAPs(allConnectedAps, iedName);
            }
        }

        return null!;
    }

    public void RemoveIED(XElement parentXelement, string iedName)
    {
        parentXelement
            .Elements(sclNameSpace + "IED")
            .FirstOrDefault(e => (string)e.Attribute("name") == iedName)?.Remove();
    }

    public void RemoveConnectedApByIedName(ISCLDocument sclDocument, string iedName)
    {
        GetConnectedApByIedName(sclDocument, iedName)?.Remove();
    }

    public string GetSubNetworkElementPath()
    {
        return "/scl:SCL/scl:Communication/scl:SubNetwork";
    }

    private void ReorderDataTemplates(XElement dataTypeTemplates)
    {
        // Elements are collected type by type in the set's enumeration order, removed, then
        // appended again, so any other children of DataTypeTemplates end up before them.
        var newDataTemplates = dataTemplateTypes
            .SelectMany(name => dataTypeTemplates.Elements(sclNameSpace + name))
            .ToList();

        dataTemplateTypes.ToList()
            .ForEach(t => dataTypeTemplates.Elements(sclNameSpace + t).Remove());

        newDataTemplates.ForEach(dataTypeTemplates.Add);
    }

    private void ReorderIeds(XDocument createdScd, XElement dataTypeTemplates)
    {
        var root = createdScd.Root;
        var ieds = root.Descendants(sclNameSpace + "IED").ToList();
        ieds.ForEach(ied => ied.Remove());
        // Each IED is inserted directly before DataTypeTemplates, which places it after the ones
        // moved earlier, so IEDs A then B end as A, B, DataTypeTemplates. Descendants also gathers
        // IEDs nested anywhere under the root.
        ieds.ForEach(dataTypeTemplates.AddBeforeSelf);
    }

    private void AddDataTemplateTypes(XDocument createdScd, IList<XElement> newElements, XName xName)
    {
        foreach (var iedImportedXelement in newElements)
        {
            var currentAttributeValue = iedImportedXelement.Attribute("id")?.Value;
            if (string.IsNullOrWhiteSpace(currentAttributeValue))
            {
                // A blank or missing id ends the whole loop, so later elements of this type are
                // not copied.
                return;
            }

            var newDataTypeTemplate = createdScd.Root.Element(sclNameSpace + "DataTypeTemplates");
            AddOrReplaceXElement(newDataTypeTemplate, iedImportedXelement, xName, currentAttributeValue, "id");
        }
    }

    private XElement GetConnectedAPs(IList<XElement> connectedAPs, string iedName)
    {
        return connectedAPs
            .Where(c => c.Attribute("iedName")?.Value == iedName)
            .FirstOrDefault()!;
    }

    private readonly XNamespace sclNameSpace = "http://www.iec.ch/61850/2003/SCL";

    private readonly HashSet<string> dataTemplateTypes =
        new() { "LNodeType", "DOType", "DAType", "EnumType" };
}
