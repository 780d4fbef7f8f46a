// Stands in for the host framework's IsNotTerminalHandler: tells whether another object of the language takes a block as its input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public delegate bool IsNotTerminalHandler(GraphicalObjectBase gob, ulong nBlockId);
}
