// Stands in for the host framework's XML archive reader: it reads back what HostXmlArchiveWriter wrote.
using System;
using System.Runtime.Serialization;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[TypeGuid("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}")]
	public class HostXmlArchiveReader : IArchiveReader
	{
		private string _stFileName;

		public void Initialize(string stFileName)
		{
			_stFileName = stFileName;
		}

		public IArchivable Load()
		{
			using (XmlReader reader = XmlReader.Create(_stFileName))
			{
				reader.MoveToContent();
				if (reader.GetAttribute("Format") == "Values")
					return (IArchivable)HostArchiveValues.Read(System.Xml.Linq.XElement.Load(reader));
				Type type = Type.GetType(reader.GetAttribute("Type"), true);
				reader.ReadStartElement("Archive");
				return (IArchivable)new DataContractSerializer(type).ReadObject(reader);
			}
		}
	}
}
