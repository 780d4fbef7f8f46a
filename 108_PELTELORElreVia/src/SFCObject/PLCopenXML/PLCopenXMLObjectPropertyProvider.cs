/*
 * Exports the SFC settings of a POU or action as a PLCopen XML additional-data block. Nothing is
 * written unless the object's implementation is SFC and its meta object carries the SFC property.
 * The ref flag ppxAddDataWritten lets several writers share one addData element: the first writer
 * opens it. This method closes only the data element it started and leaves addData open.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
    [TypeGuid("{2C981EB9-11D1-4F12-B522-49530E762C45}")]
    public class PLCopenXMLObjectPropertyProvider : IPLCopenXMLObjectPropertyProvider
    {
        private static readonly Guid GUID_SFC_OBJECT_PROPERTY = new Guid("{58548D2C-F1B1-453d-9195-66C94E2A3AE0}");

        public void ExportProperties(
            System.Xml.XmlWriter writer, 
            PELTELOR.ElreVia.Core.Objects.IObject obj,
            ref bool ppxAddDataWritten)
        {
            // The POU implementation is tried first, then the action's. Anything else leaves sfc
            // null and returns before any output.
            ISFCImplementationObject sfc = (obj as IPOUObject)?.Implementation as ISFCImplementationObject;
            if (sfc == null)
                sfc = (obj as IActionObject)?.Implementation as ISFCImplementationObject;
            if (sfc == null)
                return;


            ISFCProperty prop = obj.MetaObject.GetProperty(GUID_SFC_OBJECT_PROPERTY) as ISFCProperty;
            if (prop == null)
                return;

            // Opens addData only if no earlier writer did, and records that it is now open.
            if (!ppxAddDataWritten)
            {
                writer.WriteStartElement("addData");
                ppxAddDataWritten = true;
            }

            writer.WriteStartElement("data");

            // The import side finds this block by looking up data elements with the sfcsettings
            // suffix.
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/sfcsettings");
            writer.WriteAttributeString("handleUnknown", "implementation");

            writer.WriteStartElement("SFCSettings");

            writer.WriteStartElement("LibTitle");
            writer.WriteValue(prop.LibTitle);
            writer.WriteEndElement();

            writer.WriteStartElement("LibCompany");
            writer.WriteValue(prop.LibCompany);
            writer.WriteEndElement();

            writer.WriteStartElement("LibVersion");
            writer.WriteValue(prop.LibVersion);
            writer.WriteEndElement();

            writer.WriteStartElement("LibNamespace");
            writer.WriteValue(prop.LibNamespace);
            writer.WriteEndElement();

            writer.WriteStartElement("CalcActiveTransOnly");
            writer.WriteValue(prop.CalcActiveTransOnly);
            writer.WriteEndElement();

            // Written only for the extended property interface, and always with the literal false,
            // whatever the property holds.
            if (prop is ISFCProperty2)
            {
                writer.WriteStartElement("UseDefaults");
                writer.WriteValue("false");                
                writer.WriteEndElement();
            }

            writer.WriteStartElement("Flags");

            // Each value of the Flags enum becomes an element named after that value. Declare and
            // Use are written as lowercase true/false attributes, and the reader maps these names
            // back with Enum.TryParse.
            foreach (Flags flag in System.Enum.GetValues(typeof(Flags)))
            {
                ISFCPropertyFlagData flagData = prop.GetFlagData(flag);

                writer.WriteStartElement(flag.ToString());
                writer.WriteAttributeString("Declare", flagData.Declare ? "true" : "false");
                writer.WriteAttributeString("Use", flagData.Use ? "true" : "false");
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
