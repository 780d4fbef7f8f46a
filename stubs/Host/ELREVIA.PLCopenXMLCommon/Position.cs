// Stands in for the host framework's Position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Position
	{
		public Position(decimal x, decimal y)
		{
			X = x;
			Y = y;
		}

		public decimal X { get; }

		public decimal Y { get; }

		public static Position Read(XmlElement element)
		{
			return element == null ? null : new Position(ParseDecimal(element.GetAttribute("x")), ParseDecimal(element.GetAttribute("y")));
		}

		internal static decimal ParseDecimal(string st)
		{
			decimal value;
			return decimal.TryParse(st, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public void Dump(XmlWriter writer, string stElement)
		{
			writer.WriteStartElement(stElement);
			writer.WriteAttributeString("x", X.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("y", Y.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
	}
}
