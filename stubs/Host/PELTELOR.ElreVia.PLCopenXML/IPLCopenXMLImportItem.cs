// Stands in for the host framework's item of a PLCopen XML file (an object that can be imported, with its children).
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLImportItem
	{
		string Name { get; }

		IPLCopenXMLImportItem[] Children { get; }
	}
}
