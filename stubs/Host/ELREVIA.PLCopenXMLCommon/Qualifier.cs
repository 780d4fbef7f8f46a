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
		Stored_Limited,
		N = Non_Stored,
		R = Reset,
		S = Set,
		L = Limited,
		D = Delayed,
		P = Pulse,
		P1 = Pulse_Rising_Edge,
		P0 = Pulse_Falling_Edge,
		DS = Dealyed_Stored,
		DL = Delayed_Limited,
		SD = Stored_Delayed,
		SL = Stored_Limited
	}
}
