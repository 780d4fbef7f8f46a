/*
 * Reads SFC settings back from PLCopen XML additional data during import and offers them as an
 * extra object property. GetSFCObjectProperty walks each data element found for the sfcsettings
 * suffix and fills one property object from the child elements. CreateAdditionalProperties keeps
 * that object only if the imported object is a POU or action with an SFC implementation, and warns
 * otherwise. Malformed values are reported as errors and unknown flag names as warnings. In both
 * cases the import goes on.
 */
using System.Collections.Generic;
using System.Xml;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
    using ELREVIA.PLCopenXMLCommon;

    [TypeGuid("{DA2AF0E6-3EB1-4FC8-A6C7-8C8853C9261E}")]
    public class PLCopenXMLObjectPropertyReader : IPLCopenXMLObjectPropertyReader
    {
        /// <summary>
        /// Yields at most one property. Because this is an iterator, the parsing and any reporter
        /// messages happen only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<IObjectProperty> CreateAdditionalProperties(
            XmlElement element, 
            IObject obj,
            IPLCopenXMLImportReporter reporter)
        {
            ISFCProperty2 prop = GetSFCObjectProperty(element, reporter);

            // Warn if settings are given but the implementation is not SFC
            if (prop != null)
            {
                // The warning fires only when both the POU check and the action check fail, for
                // example a POU with a non-SFC body or an object of neither kind.
                if (!((obj as IPOUObject)?.Implementation is ISFCImplementationObject))
                {
                    if (!((obj as IActionObject)?.Implementation is ISFCImplementationObject))
                    {
                        reporter.ReportWarning(Strings.ImportWarning_Pou_SFCSettingsIgnored);
                        prop = null;
                    }
                }
            }

            if (prop != null)
                yield return prop;
        }

        protected static ISFCProperty2 GetSFCObjectProperty(XmlElement element, 
            IPLCopenXMLImportReporter reporter)
        {
            // Stays null unless at least one child element is found, so a settings block with no
            // elements yields no property.
            ISFCProperty2 result = null;

            // One scratch value for every bool.TryParse below. Each successful parse overwrites it
            // before it is used.
            bool b = false;

            // If several matching data blocks exist, they all write into the same result, so later
            // values overwrite earlier ones.
            foreach (XmlElement elSFCSettings in TextObjectHelper.GetPPXDataElements(element, "/sfcsettings"))
            {
                foreach (XmlNode elChild in elSFCSettings.ChildNodes)
                {
                    if (elChild is XmlElement)
                    {
                        if (result == null)
                            result = new SFCProperty();

                        string stValue = elChild.InnerText;

                        // Names are matched exactly and case-sensitively. Any other child name is
                        // ignored without a message, though it still causes the property to be
                        // created.
                        switch (elChild.Name)
                        {
                            case "LibTitle":
                                result.LibTitle = stValue;
                                break;

                            case "LibCompany":
                                result.LibCompany = stValue;
                                break;

                            case "LibVersion":
                                result.LibVersion = stValue;
                                break;

                            case "LibNamespace":
                                result.LibNamespace = stValue;
                                break;

                            case "CalcActiveTransOnly":
                                // bool.TryParse accepts True or False in any letter case. A value
                                // such as "yes" fails and is reported, and CalcActiveTransOnly
                                // keeps its previous value.
                                if (bool.TryParse(stValue, out b))
                                    result.CalcActiveTransOnly = b;
                                else
                                    reporter.ReportError(string.Format(Strings.ImportError_SFCCalculateActiveTransOnlyMalformed, elChild.InnerText));
                                break;
                                
                            case "UseDefaults":
                                if (bool.TryParse(stValue, out b))
                                    result.UseDefaults = b;
                                else
                                    reporter.ReportError(string.Format(Strings.ImportError_SFCUseDefaultsMalformed, elChild.InnerText));
                                break;

                            case "Flags":
                                foreach (XmlNode elFlag in elChild.ChildNodes)
                                {
                                    if (elFlag is XmlElement)
                                    {
                                        XmlElement xeFlag = elFlag as XmlElement;

                                        Flags flag;  
                                        // This Enum.TryParse overload is case-sensitive, so a name
                                        // that differs from the enum value only in letter case is
                                        // treated as unknown.
                                        if (System.Enum.TryParse(xeFlag.Name, out flag))
                                        {
                                            // A missing or malformed Declare or Use attribute
                                            // leaves that value false, and false is then assigned
                                            // to the flag.
                                            bool declare = false;
                                            bool use = false;

                                            if (xeFlag.HasAttribute("Declare"))
                                            {
                                                string stDeclare = xeFlag.GetAttribute("Declare");
                                                if (bool.TryParse(stDeclare, out b))
                                                    declare = b;
                                                else
                                                    reporter.ReportError(string.Format(Strings.ImportError_SFCDeclareAttributeForFlagMalformed, xeFlag.Name, stDeclare));
                                            }

                                            if (xeFlag.HasAttribute("Use"))
                                            {
                                                string stUse = xeFlag.GetAttribute("Use");
                                                if (bool.TryParse(stUse, out b))
                                                    use = b;
                                                else
                                                    reporter.ReportError(string.Format(Strings.ImportError_SFCUseAttributeForFlagMalformed, xeFlag.Name, stUse));
                                            }

                                            ISFCPropertyFlagData flagData = result.GetFlagData(flag);
                                            flagData.Declare = declare;
                                            flagData.Use = use;

                                        }
                                        else
                                        {
                                            // Unknown flags are only warned about and skipped, so
                                            // they do not stop the import.
                                            reporter.ReportWarning(string.Format(Strings.ImportWarning_SFCUnknownFlagIgnored, xeFlag.Name));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
