namespace Utility.Xml
{
    using System;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Exceptions;
    using NetExtensions;

    /// <summary>
    /// Provides manipulation methods for generating configurations of type <see cref="XElement" />:
    /// 1. Manipulate the <see cref="XElement" /> using LINQ:
    ///    https://msdn.microsoft.com/en-us/library/bb387098.aspx
    /// 2. Query the <see cref="XElement" /> using <see cref="System.Xml.XPath.Extensions" />:
    ///    https://msdn.microsoft.com/en-us/library/system.xml.xpath.extensions.aspx
    /// 3. Save/Load the <see cref="XElement" /> to/from file using <see cref="XNode" />:
    ///    https://msdn.microsoft.com/en-us/library/system.xml.xpath.extensions.aspx
    /// </summary>
    public static class XmlReader
    {
        /// <summary>
        /// Retrieves the first <see cref="XElement" /> which matches with the specified name.
        /// </summary>
        /// <param name="parentXml">
        /// The source <see cref="XElement" /> which contains the first <see cref="XElement" /> matching
        /// the specified name.
        /// </param>
        /// <param name="name">Specifies the name of the child <see cref="XElement" /> to search for.</param>
        /// <returns>
        /// The first <see cref="XElement" /> in the specified <paramref name="parentXml" /> which matches
        /// the specified <paramref name="name" />.
        /// </returns>
        /// <exception cref="MissingElementException">
        /// Thrown when <paramref name="parentXml" /> does not contain any <see cref="XElement" /> that matches
        /// <paramref name="name" />. Also thrown when the <see cref="XElement.Name" /> of the matched child
        /// <see cref="XElement" /> does not match the <paramref name="name" />.
        /// </exception>
        public static XElement GetElement(XElement parentXml, string name)
        {
            Contracts.RequireArgNotNull(parentXml, nameof(parentXml));
            Contracts.RequireArgNotNull(name, nameof(name));

            // Element finds only direct children, by exact name.
            var el = parentXml.Element(name);
            if (el == null)
            {
                throw new MissingElementException(parentXml, name);
            }

            return el;
        }

        public static XElement GetElementByXPath(XElement parentXml, string xpath)
        {
            Contracts.RequireArgNotNull(parentXml, nameof(parentXml));
            Contracts.RequireArgNotNull(xpath, nameof(xpath));

            var child = parentXml.XPathSelectElement(xpath);
            if (child == null)
            {
                throw new MissingElementException(parentXml, xpath);
            }

            return child;
        }

        /// <summary>
        /// Retrieves the first <see cref="XAttribute" /> which has a name matching the specified name.
        /// </summary>
        /// <param name="elementXml">Defines an <see cref="XAttribute" /> container.</param>
        /// <param name="name">Specifies the name of the <see cref="XAttribute" /> to search for.</param>
        /// <returns>
        /// The first <see cref="XAttribute" /> in the specified <paramref name="elementXml" /> which matches
        /// the specified <paramref name="name" />.
        /// </returns>
        /// <exception cref="MissingAttributeException">
        /// Thrown when <paramref name="elementXml"/> does not contain any <see cref="XAttribute"/> that matches
        /// <paramref name="name"/>.
        /// </exception>
        public static XAttribute GetAttribute(XElement elementXml, string name)
        {
            Contracts.RequireArgNotNull(elementXml, nameof(elementXml));
            Contracts.RequireArgNotNull(name, nameof(name));

            var attr = elementXml.Attribute(name);
            if (attr == null)
            {
                throw new MissingAttributeException(elementXml, name);
            }

            return attr;
        }

        public static XAttribute GetAttributeByXPath(XElement parentXml, string xpath)
        {
            Contracts.RequireArgNotNull(parentXml, nameof(parentXml));
            Contracts.RequireArgNotNull(xpath, nameof(xpath));

            // The path must contain exactly one "/@": "a/b/@id" splits into "a/b" and "id", while
            // "a/@b/@c" is rejected.
            var tokens = xpath.Split(new[] { "/@" }, StringSplitOptions.None);
            if (tokens.Length != 2)
            {
                throw new XmlException($"Invalid attribute xpath '{xpath}'. Expected format: 'path/to/element/@attribute'");
            }

            var targetElementXpath = tokens[0];
            var targetAttributeName = tokens[1];
            // GetElementByXPath throws when the element is missing, so only a missing attribute
            // reaches the check below.
            var xmlAttribute = GetElementByXPath(parentXml, targetElementXpath)?.Attribute(targetAttributeName);
            if (xmlAttribute == null)
            {
                throw new MissingAttributeException(parentXml, xpath);
            }

            return xmlAttribute;
        }

        public static string GetAttributeString(XElement elementXml, string name)
            => GetAttribute(elementXml, name).Value;

        public static string GetAttributeStringByXPath(XElement parentXml, string xpath, string defaultValue = null)
        {
            Contracts.RequireArgNotNull(parentXml, nameof(parentXml));
            Contracts.RequireArgNotNull(xpath, nameof(xpath));

            var tokens = xpath.Split(new[] { "/@" }, StringSplitOptions.None);
            // Unlike GetAttributeByXPath, a malformed path here returns the default instead of
            // throwing.
            if (tokens.Length != 2)
            {
                return defaultValue;
            }

            var targetElementXpath = tokens[0];
            var targetAttributeName = tokens[1];

            // A missing element, a missing attribute or a malformed path all give defaultValue.
            return parentXml.XPathSelectElement(targetElementXpath)?.Attribute(targetAttributeName)?.Value ?? defaultValue;
        }

        public static string GetAttributeString(XElement elementXml, string name, string defaultValue)
        {
            Contracts.RequireArgNotNull(elementXml, nameof(elementXml));
            Contracts.RequireArgNotNull(name, nameof(name));

            return elementXml.Attribute(name)?.Value ?? defaultValue;
        }

        public static int GetAttributeInt(XElement elementXml, string name)
        {
            var value = GetAttribute(elementXml, name).Value;
            // Parsing uses the current culture. A missing attribute throws
            // MissingAttributeException; text that is not an integer throws XmlException.
            if (!int.TryParse(value, out var result))
            {
                throw new XmlException($"Attribute '{name}' in element '{elementXml.Name}' is not a valid integer: '{value}'.");
            }

            return result;
        }

        public static bool GetAttributeBool(XElement elementXml, string name, bool defaultValue)
        {
            Contracts.RequireArgNotNull(elementXml, nameof(elementXml));
            Contracts.RequireArgNotNull(name, nameof(name));

            var value = elementXml.Attribute(name)?.Value;
            // Only "true" or "false", in any case, parse. Any other text or a missing attribute
            // gives the default without an error.
            return bool.TryParse(value, out var result) ? result : defaultValue;
        }

        /// <summary>
        /// Looks up specified attribute in given XML element using is XPath and returns its value
        /// parsed to an enum of type T. If the specified attribute does not exist, the
        /// <paramref name="defaultValue"/> is returned.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="parentXml">Xml container element.</param>
        /// <param name="xpath">XPath that identifies the attribute.</param>
        /// <param name="defaultValue">Default value of the enum.</param>
        /// <returns>Parsed <typeparamref name="T"/> value.</returns>
        public static T GetAttributeEnumByXPath<T>(XElement parentXml, string xpath, T defaultValue = default)
            where T : struct, Enum
        {
            // Passing string.Empty as the default lets a missing attribute and an empty value both
            // fall back to defaultValue.
            var value = GetAttributeStringByXPath(parentXml, xpath, string.Empty);
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            // Parsing ignores case. A numeric string also parses, even when it names no defined
            // member.
            if (!Enum.TryParse(value, true, out T result))
            {
                var expectedValues = string.Join(", ", Enum.GetNames(typeof(T)));
                throw new UnexpectedValueException(
                    $"Invalid value '{value}' found at XPath '{xpath}' in element '{parentXml.Name}'. " +
                    $"\n\nExpected one of: {expectedValues}. " +
                    $"\n\nThe default value is '{defaultValue}'.");
            }

            return result;
        }

        /// <summary>
        /// Looks up specified attribute in given XML element using is XPath and returns its value
        /// parsed to an enum of type T. If the specified attribute does not exist false is returned.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="parentXml">Xml container element.</param>
        /// <param name="xpath">XPath that identifies the attribute.</param>
        /// <param name="result">Parsed <typeparamref name="T"/> value.</param>
        /// <returns>True if value exists otherwise false is returned.</returns>
        public static bool TryGetAttributeEnumByXPath<T>(XElement parentXml, string xpath, out T result)
            where T : struct, Enum
        {
            // Null means the attribute or its path is missing. An empty value is not null, so it
            // goes on to parsing and throws.
            var value = GetAttributeStringByXPath(parentXml, xpath);
            result = default;
            if (value == null)
            {
                return false;
            }

            if (!Enum.TryParse(value, true, out result))
            {
                var expectedValues = string.Join(", ", Enum.GetNames(typeof(T)));
                throw new UnexpectedValueException(
                    $"Invalid value '{value}' found at XPath '{xpath}' in element '{parentXml.Name}'. " +
                    $"\n\nExpected one of: {expectedValues}.");
            }

            return true;
        }

        public static bool GetAttributeBoolByXPath(XElement parentXml, string xpath, bool defaultValue = default)
            => bool.TryParse(GetAttributeStringByXPath(parentXml, xpath), out var result) ? result : defaultValue;
    }
}
