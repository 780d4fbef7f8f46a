/*
 * Builds and edits XElement trees from slash-separated paths, creating missing intermediate
 * elements along the way. CreateNewElementsByXPath always appends a new element, while
 * UpdateValuesByXPath sets element text or attribute values in place; both resolve paths through
 * EnsureElementHierarchy, which reuses the first existing child of each name. Paths are split by
 * plain string rules, with '/@' marking an attribute, rather than evaluated as XPath.
 */
namespace Utility.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using NetExtensions;

    /// <summary>
    /// Provides manipulation methods for generating configurations of type <see cref="XElement"/>:
    /// 1. Manipulate the <see cref="XElement"/> using LINQ:
    ///    https://msdn.microsoft.com/en-us/library/bb387098.aspx
    /// 2. Query the <see cref="XElement"/> using <see cref="System.Xml.XPath.Extensions"/>:
    ///    https://msdn.microsoft.com/en-us/library/system.xml.xpath.extensions.aspx
    /// 3. Save/Load the <see cref="XElement"/> to/from file using <see cref="XNode"/>:
    ///    https://msdn.microsoft.com/en-us/library/system.xml.xpath.extensions.aspx
    /// </summary>
    public static class XmlWriter
    {
        /// <summary>
        /// Being an iterator, the null check and attribute creation run only when the result is
        /// enumerated; each first tuple item is used unchanged as the attribute name.
        /// </summary>
        public static IEnumerable<XAttribute> BuildAttributes(params (string xpath, object value)[] source)
        {
            Contracts.RequireArgNotNull(source, nameof(source));

            foreach (var (xpath, value) in source)
            {
                yield return new XAttribute(xpath, value);
            }
        }

        public static XElement CreateNewElementsByXPath(
            XElement parentXml,
            string xpath,
            object value = null,
            params (string name, object value)[] attributes)
        {
            Contracts.RequireArgNotNull(parentXml, nameof(parentXml));
            Contracts.RequireArgNotNull(xpath, nameof(xpath));

            // Any '/@attribute' suffix is dropped and empty segments removed, so 'a/b/c/@x' yields
            // a, b, c: parent path 'a/b' and new child 'c'.
            var elements = xpath
                .Split(new[] { "/@" }, StringSplitOptions.None)[0]
                .Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // Reached for inputs such as an empty string or '/', which leave no segment.
            if (elements.Length == 0)
            {
                throw new XmlException($"Invalid XPath '{xpath}'. Must contain at least one element name.");
            }

            var parentPath = string.Join("/", elements, 0, elements.Length - 1);
            var childName = elements[elements.Length - 1];
            var parent = string.IsNullOrEmpty(parentPath) ? parentXml : EnsureElementHierarchy(parentXml, parentPath);
            // A null value gives empty text; the element is added as the last child, and any
            // same-named sibling already there is kept.
            var element = new XElement(childName, value?.ToString() ?? string.Empty);

            if (attributes?.Length > 0)
            {
                element.Add(BuildAttributes(attributes));
            }

            parent.Add(element);
            return element;
        }

        public static void UpdateValuesByXPath(XElement parentXml, params (string xpath, object value)[] source)
        {
            Contracts.RequireArgNotNull(parentXml, nameof(parentXml));
            Contracts.RequireArgNotNull(source, nameof(source));

            foreach (var (xpath, value) in source)
            {
                // No '/@' sets element text, one sets an attribute, more is rejected; pairs are
                // applied in order, so those before a rejected pair stay applied.
                var tokens = xpath.Split(new[] { "/@" }, StringSplitOptions.None);
                switch (tokens.Length)
                {
                    case 1:
                        SetElementValue(parentXml, tokens[0], value);
                        break;

                    case 2:
                        SetAttributeValue(parentXml, tokens[0], tokens[1], value);
                        break;

                    default:
                        throw new XmlException($"Invalid XPath '{xpath}'. Expected format: 'path/to/element' or 'path/to/element/@attribute'");
                }
            }
        }

        private static void SetElementValue(XElement parentXml, string elementPath, object value)
        {
            var element = EnsureElementHierarchy(parentXml, elementPath);
            // Setting Value replaces any child elements with the text; null becomes empty text.
            element.Value = value?.ToString() ?? string.Empty;
        }

        private static void SetAttributeValue(XElement parentXml, string elementPath, string attributeName, object value)
        {
            var element = EnsureElementHierarchy(parentXml, elementPath);
            var attribute = element.Attribute(attributeName);
            if (attribute == null)
            {
                attribute = new XAttribute(attributeName, value ?? string.Empty);
                element.Add(attribute);
            }
            else
            {
                attribute.Value = value?.ToString() ?? string.Empty;
            }
        }

        private static XElement EnsureElementHierarchy(XElement parentXml, string elementPath)
        {
            // Each segment is a plain element name; an empty path returns parentXml itself, and
            // for a repeated name only the first child is followed.
            var pathTokens = elementPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var parent = parentXml;

            foreach (var pathToken in pathTokens)
            {
                var element = parent.Element(pathToken);
                if (element == null)
                {
                    element = new XElement(pathToken);
                    parent.Add(element);
                }

                parent = element;
            }

            return parent;
        }
    }
}
