// Stands in for the host framework's HandleUnknown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public enum HandleUnknown
	{
		Preserve,
		Discard,
		Implementation
	}
}
