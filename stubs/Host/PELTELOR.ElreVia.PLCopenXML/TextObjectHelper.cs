// Stands in for the host framework's TextObjectHelper: reads the product's own data blocks of a PLCopenXML element.
using System;
using System.Collections.Generic;
using System.Xml;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public static class TextObjectHelper
	{
		/// <summary>
		/// The content elements of every addData/data block below the element whose name ends with the given suffix, e.g. "/sfcsettings".
		/// </summary>
		public static IEnumerable<XmlElement> GetPPXDataElements(XmlElement element, string stNameSuffix)
		{
			foreach (XmlNode addData in element.ChildNodes)
			{
				if (addData.LocalName != "addData")
					continue;
				foreach (XmlNode data in addData.ChildNodes)
				{
					XmlElement elData = data as XmlElement;
					if (elData == null || elData.LocalName != "data" || !elData.GetAttribute("name").EndsWith(stNameSuffix, StringComparison.Ordinal))
						continue;
					foreach (XmlNode content in elData.ChildNodes)
					{
						if (content is XmlElement)
							yield return (XmlElement)content;
					}
				}
			}
		}
	}
}
