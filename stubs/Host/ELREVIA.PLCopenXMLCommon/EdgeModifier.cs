// Stands in for the host framework's EdgeModifier.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public enum EdgeModifier
	{
		None,
		Rising,
		Falling
	}
}
