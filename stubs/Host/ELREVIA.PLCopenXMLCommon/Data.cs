// Stands in for the host framework's Data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Data
	{
		public Data(string stName, string handleUnknown, XmlDocument content)
		{
			Name = stName;
			HandleUnknown = handleUnknown;
			Content = content;
		}

		public string Name { get; }

		public string HandleUnknown { get; }

		public XmlDocument Content { get; }
	}

	/// <summary>
	/// The additional data of a PLCopenXML object: documents keyed by the name of their data entry.
	/// </summary>
}
