// Stands in for the host framework's reading of device description XML: string references, the types of the description (StructType,
// BitfieldType, ArrayType, RangeType, and arrays written out in a type name), and the expansion of each parameter of a structured or
// array type into SubElement children that carry their own default values, so that a device made from the description holds every
// value in its own copy of the XML. Each element has one object standing for it (a parameter, section, sub-element or connector), as
// the host's objects are compared by reference.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public static class HostDeviceXml
	{
		private static readonly ConditionalWeakTable<XElement, object> s_wrappers = new ConditionalWeakTable<XElement, object>();

		/// <summary>
		/// The object that stands for the element, made on the first call.
		/// </summary>
		public static T Wrapper<T>(XElement element, Func<XElement, T> create) where T : class
		{
			return (T)s_wrappers.GetValue(element, e => create(e));
		}

		private static readonly ConditionalWeakTable<XElement, IDeviceObject> s_devices = new ConditionalWeakTable<XElement, IDeviceObject>();

		/// <summary>
		/// The device that holds the description copy the element is in; null for an element of an installed description.
		/// </summary>
		public static IDeviceObject DeviceOf(XElement element)
		{
			IDeviceObject device;
			return element != null && s_devices.TryGetValue(element.AncestorsAndSelf().Last(), out device) ? device : null;
		}

		public static void SetDevice(XElement description, IDeviceObject device)
		{
			s_devices.Remove(description);
			s_devices.Add(description, device);
		}

		public static XElement Child(XElement parent, string stName)
		{
			return parent?.Elements().FirstOrDefault(e => e.Name.LocalName == stName);
		}

		public static IEnumerable<XElement> Children(XElement parent, string stName)
		{
			return parent == null ? Enumerable.Empty<XElement>() : parent.Elements().Where(e => e.Name.LocalName == stName);
		}

		/// <summary>
		/// The text of an element; a text of the form "namespace:identifier" that names a string of the description is that string.
		/// </summary>
		public static string Text(XElement element)
		{
			if (element == null)
				return null;
			string stText = string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
			string stRef = (string)element.Attribute("name") ?? stText;
			int nColon = stRef.IndexOf(':');
			if (nColon > 0)
			{
				XElement root = element.AncestorsAndSelf().Last();
				foreach (XElement strings in root.Elements().Where(e => e.Name.LocalName == "Strings" && (string)e.Attribute("namespace") == stRef.Substring(0, nColon)))
				{
					XElement str = strings.Descendants().FirstOrDefault(e => e.Name.LocalName == "String" && (string)e.Attribute("identifier") == stRef.Substring(nColon + 1));
					if (str != null)
						return str.Value;
				}
			}
			return stText;
		}

		/// <summary>
		/// The type name without its namespace ("std:INT" is INT).
		/// </summary>
		public static string TypeName(string stType)
		{
			if (stType == null)
				return null;
			int nColon = stType.IndexOf(':');
			return nColon >= 0 ? stType.Substring(nColon + 1) : stType;
		}

		/// <summary>
		/// The type that the description declares under the name, or null for an elementary type.
		/// </summary>
		public static XElement FindType(XElement anyElement, string stType)
		{
			string stName = TypeName(stType);
			XElement root = anyElement.AncestorsAndSelf().Last();
			return root.Elements().Where(e => e.Name.LocalName == "Types").SelectMany(t => t.Elements())
				.FirstOrDefault(e => (string)e.Attribute("name") == stName);
		}

		/// <summary>
		/// Gives every parameter under the element the sub-elements of its type, once.
		/// </summary>
		public static void Expand(XElement element)
		{
			foreach (XElement parameter in element.DescendantsAndSelf().Where(e => e.Name.LocalName == "Parameter").ToList())
			{
				if (!Children(parameter, "SubElement").Any())
					ExpandElement(parameter, 0);
			}
		}

		private static void ExpandElement(XElement element, int nDepth)
		{
			XElement type = FindType(element, (string)element.Attribute("type"));
			XElement defaultValue = Child(element, "Default");
			if (type == null && nDepth <= 16)
			{
				ExpandInlineArray(element, defaultValue, nDepth);
				ExpandChannelBits(element);
			}
			if (type == null || nDepth > 16)
				return;
			if (type.Name.LocalName == "RangeType")
			{
				if (defaultValue == null && Child(type, "Default") != null)
					element.Add(new XElement("Default", Child(type, "Default").Value));
				return;
			}
			List<XElement> subElements = new List<XElement>();
			if (type.Name.LocalName == "StructType" || type.Name.LocalName == "BitfieldType")
			{
				foreach (XElement component in Children(type, "Component"))
				{
					string stIdentifier = (string)component.Attribute("identifier");
					XElement sub = new XElement("SubElement", new XAttribute("identifier", stIdentifier),
						new XAttribute("type", (string)component.Attribute("type") ?? (string)type.Attribute("basetype") ?? "BOOL"));
					XElement name = Child(component, "VisibleName");
					if (name != null)
						sub.Add(new XElement("Name", Text(name)));
					sub.Add(new XElement("Default", ElementDefault(defaultValue, stIdentifier) ?? Text(Child(component, "Default"))));
					subElements.Add(sub);
				}
			}
			else if (type.Name.LocalName == "ArrayType")
			{
				XElement dimension = type.Descendants().FirstOrDefault(e => e.Name.LocalName == "FirstDimension") ?? type;
				long lLower = long.Parse(Text(Child(dimension, "LowerBorder")) ?? "0", CultureInfo.InvariantCulture);
				long lUpper = long.Parse(Text(Child(dimension, "UpperBorder")) ?? "0", CultureInfo.InvariantCulture);
				string[] items = ArrayItems(defaultValue);
				for (long l = lLower; l <= lUpper; l++)
				{
					string stIdentifier = "[" + l.ToString(CultureInfo.InvariantCulture) + "]";
					subElements.Add(new XElement("SubElement", new XAttribute("identifier", stIdentifier), new XAttribute("type", (string)type.Attribute("basetype")),
						new XElement("Default", ElementValue(defaultValue, stIdentifier) ?? (l - lLower < items.Length ? items[l - lLower] : null))));
				}
			}
			foreach (XElement sub in subElements)
			{
				element.Add(sub);
				ExpandElement(sub, nDepth + 1);
			}
		}

		/// <summary>
		/// A BYTE, WORD, DWORD or LWORD I/O channel (or item of an array channel) has one BOOL sub-element a bit ("Bit0" ...), each mapped on
		/// its own; the element keeps its base type and value.
		/// </summary>
		private static void ExpandChannelBits(XElement element)
		{
			XElement parameter = element.Name.LocalName == "Parameter" ? element : element.Parent;
			if (parameter == null || parameter.Name.LocalName != "Parameter"
				|| (parameter != element && !TypeName((string)parameter.Attribute("type") ?? string.Empty).StartsWith("ARRAY", StringComparison.OrdinalIgnoreCase)))
				return;
			string stChannel = (string)Child(parameter, "Attributes")?.Attribute("channel");
			string stType = TypeName((string)element.Attribute("type") ?? string.Empty).ToUpperInvariant();
			if (string.IsNullOrEmpty(stChannel) || stChannel == "none" || !new[] { "BYTE", "WORD", "DWORD", "LWORD" }.Contains(stType))
				return;
			for (int i = 0; i < BitSize(stType); i++)
				element.Add(new XElement("SubElement", new XAttribute("identifier", "Bit" + i.ToString(CultureInfo.InvariantCulture)), new XAttribute("type", "std:BOOL"), new XAttribute("bit", true)));
		}

		/// <summary>
		/// An array type written out in the type name ("std:ARRAY[0..3] OF BYTE"): one sub-element an item, its item type in the array's
		/// namespace unless it names its own.
		/// </summary>
		private static void ExpandInlineArray(XElement element, XElement defaultValue, int nDepth)
		{
			string stType = (string)element.Attribute("type") ?? string.Empty;
			System.Text.RegularExpressions.Match array = System.Text.RegularExpressions.Regex.Match(TypeName(stType), @"^ARRAY\s*\[\s*(-?\d+)\s*\.\.\s*(-?\d+)\s*\]\s*OF\s+(\S+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (!array.Success)
				return;
			string stItemType = array.Groups[3].Value.Contains(":") || !stType.Contains(":") ? array.Groups[3].Value : stType.Substring(0, stType.IndexOf(':') + 1) + array.Groups[3].Value;
			long lLower = long.Parse(array.Groups[1].Value, CultureInfo.InvariantCulture);
			string[] items = ArrayItems(defaultValue);
			for (long l = lLower; l <= long.Parse(array.Groups[2].Value, CultureInfo.InvariantCulture); l++)
			{
				XElement sub = new XElement("SubElement", new XAttribute("identifier", "[" + l.ToString(CultureInfo.InvariantCulture) + "]"), new XAttribute("type", stItemType),
					new XElement("Default", l - lLower < items.Length ? items[l - lLower] : null));
				element.Add(sub);
				ExpandElement(sub, nDepth + 1);
			}
		}

		/// <summary>
		/// The default of a component: the elements that a structured component's default gives, else its text.
		/// </summary>
		private static object ElementDefault(XElement defaultValue, string stName)
		{
			XElement value = Children(defaultValue, "Element").FirstOrDefault(e => (string)e.Attribute("name") == stName);
			if (value != null && Children(value, "Element").Any())
				return Children(value, "Element").Select(e => new XElement(e)).ToList();
			return ElementValue(defaultValue, stName);
		}

		/// <summary>
		/// The items of an array default given as an IEC array literal ("[1,2,3]"); none when it is given by elements.
		/// </summary>
		private static string[] ArrayItems(XElement defaultValue)
		{
			string stText = defaultValue == null || Children(defaultValue, "Element").Any() ? null : Text(defaultValue);
			if (string.IsNullOrEmpty(stText) || !stText.StartsWith("[", StringComparison.Ordinal) || !stText.EndsWith("]", StringComparison.Ordinal))
				return new string[0];
			return stText.Substring(1, stText.Length - 2).Split(',').Select(s => s.Trim()).ToArray();
		}

		private static string ElementValue(XElement defaultValue, string stName)
		{
			XElement value = Children(defaultValue, "Element").FirstOrDefault(e => (string)e.Attribute("name") == stName);
			return value == null ? null : Text(value);
		}

		/// <summary>
		/// The bit size of an elementary type; 0 for one that is not known.
		/// </summary>
		public static long BitSize(string stBaseType)
		{
			switch ((stBaseType ?? string.Empty).ToUpperInvariant())
			{
				case "BOOL":
				case "BIT":
					return 1;
				case "BYTE":
				case "SINT":
				case "USINT":
					return 8;
				case "WORD":
				case "INT":
				case "UINT":
					return 16;
				case "DWORD":
				case "DINT":
				case "UDINT":
				case "REAL":
				case "TIME":
					return 32;
				case "LWORD":
				case "LINT":
				case "ULINT":
				case "LREAL":
					return 64;
				default:
					// An array type written out in the type name ("ARRAY[0..3] OF BYTE"): its items' size each.
					System.Text.RegularExpressions.Match array = System.Text.RegularExpressions.Regex.Match(stBaseType ?? string.Empty, @"^ARRAY\s*\[\s*(-?\d+)\s*\.\.\s*(-?\d+)\s*\]\s*OF\s+(\S+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					return array.Success ? (long.Parse(array.Groups[2].Value, CultureInfo.InvariantCulture) - long.Parse(array.Groups[1].Value, CultureInfo.InvariantCulture) + 1) * BitSize(TypeName(array.Groups[3].Value)) : 0;
			}
		}

		/// <summary>
		/// The value an elementary type starts with when the description gives none.
		/// </summary>
		public static string InitialValue(string stBaseType)
		{
			string stType = (stBaseType ?? string.Empty).ToUpperInvariant();
			if (stType == "BOOL" || stType == "BIT")
				return "FALSE";
			return stType.Contains("STRING") ? "''" : "0";
		}
	}
}
