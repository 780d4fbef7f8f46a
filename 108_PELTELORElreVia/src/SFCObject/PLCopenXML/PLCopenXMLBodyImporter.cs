/*
 * Hooks SFC body import into PLCopen XML import. It claims only elements named SFC. For each one
 * it creates a new SFC implementation object, parses the element and builds the chart into that
 * object.
 */
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
    [TypeGuid("{D665C5F4-8536-4BD8-B15B-331592A6D5B0}")]
    public class PLCopenXMLBodyImporter : IPLCopenXMLBodyImporter
    {        
        public bool CanImportBody(XmlElement element, IObject owningObject)
        {
            return element.Name == "SFC" ? true : false;
        }
        
        public IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            ISFCImplementationObject impl = new SFCImplementationObject();
            // Categories and attributes are added before Build fills in the chart.
            impl.AddCategoriesAndAttributes();
            SFC sfc = new SFC(element, reporter);
            
            sfc.Build(impl, reporter);
            
            return impl;
        }
    }
}
