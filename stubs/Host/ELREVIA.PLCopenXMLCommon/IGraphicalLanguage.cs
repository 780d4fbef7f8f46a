// Stands in for the host framework's IGraphicalLanguage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public interface IGraphicalLanguage
	{
		GraphicalObjectBase this[ulong nLocalId] { get; }

		IEnumerable<GraphicalObjectBase> GetAllObjects();
	}
}
