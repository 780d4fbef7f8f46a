// Stands in for the host framework's Continuation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Continuation : GraphicalObjectBase
	{
		public Continuation(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics) { }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }
	}
}
