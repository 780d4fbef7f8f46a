/*
 * Reads localized values from an OEM XML file loaded once at construction, choosing among
 * same-named children of the root by their language attribute.
 */
namespace Utility
{
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Xml.Linq;

    public class OEMCustomization
    {
        private XElement _document;

        public OEMCustomization(string oemPath)
        {
            _document = XElement.Load(oemPath);
        }

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "The return type is correct.")]
        public string ContactSupportUrl => GetValue(nameof(ContactSupportUrl));

        private string GetValue(string elementName)
        {
            foreach (var node in _document.Elements(elementName))
            {
                var langAttr = node.Attribute("language");
                if (langAttr != null)
                {
                    // Matches when the tagged culture equals the UI culture or its parent does, so
                    // an element tagged de-DE is chosen under UI culture de; elements without a
                    // language attribute are never chosen, and the first match in document order
                    // wins.
                    if (CultureInfo.GetCultureInfo(langAttr.Value).Equals(CultureInfo.CurrentUICulture) ||
                        CultureInfo.GetCultureInfo(langAttr.Value).Parent.Equals(CultureInfo.CurrentUICulture))
                    {
                        return node.Value;
                    }
                }
            }

            return null;
        }
    }
}
