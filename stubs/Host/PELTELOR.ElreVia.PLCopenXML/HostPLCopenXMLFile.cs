// Stands in for the host framework's read PLCopenXML file: the "pou" elements of its types, as import objects.
using System;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public class HostPLCopenXMLFile : IPLCopenXMLFile
	{
		public HostPLCopenXMLFile(XmlDocument document)
		{
			XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
			namespaces.AddNamespace("p", HostPLCopenXMLExportService.NAMESPACE);
			Objects = document.SelectNodes("/p:project/p:types/p:pous/p:pou", namespaces).Cast<XmlElement>().Select(e => (IPLCopenXMLImportObject)new ImportObject(e)).ToArray();
		}

		public IPLCopenXMLImportObject[] Objects { get; }

		public class ImportObject : IPLCopenXMLImportObject
		{
			public ImportObject(XmlElement element)
			{
				Element = element;
			}

			public XmlElement Element { get; }

			public string Name => Element.GetAttribute("name");

			public IPLCopenXMLImportObject[] Children => new IPLCopenXMLImportObject[0];

			/// <summary>
			/// The stand-in places no limits on where an object goes.
			/// </summary>
			public bool AcceptsParentObject(IObject parentObject) => true;
		}
	}
}
