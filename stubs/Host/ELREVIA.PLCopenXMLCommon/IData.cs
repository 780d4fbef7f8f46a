// Stands in for the host framework's IData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public interface IData
	{
		string Name { get; }
		HandleUnknown HandleUnknown { get; }
		XmlDocument Content { get; }
	}
}
