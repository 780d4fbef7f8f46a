// Stands in for the host framework's Qualifier.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public enum Qualifier
	{
		Non_Stored,
		Reset,
		Set,
		Limited,
		Delayed,
		Pulse,
		Pulse_Rising_Edge,
		Pulse_Falling_Edge,
		Dealyed_Stored,
		Delayed_Limited,
		Stored_Delayed,
		Stored_Limited
	}
}
