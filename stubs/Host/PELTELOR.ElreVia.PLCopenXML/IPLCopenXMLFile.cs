// Stands in for the host framework's IPLCopenXMLFile (an opened PLCopen XML file).
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLFile
	{
		IPLCopenXMLImportObject[] Objects { get; }
	}
}
