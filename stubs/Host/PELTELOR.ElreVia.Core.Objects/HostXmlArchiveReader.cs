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

		private System.IO.Stream _stream;

		public void Initialize(string stFileName)
		{
			_stFileName = stFileName;
		}

		/// <summary>
		/// Reads the archive from the stream in place of a file.
		/// </summary>
		public void Initialize(System.IO.Stream stream)
		{
			_stream = stream;
		}

		/// <summary>
		/// Whether Load throws when the archived type is not loaded; otherwise it gives null.
		/// </summary>
		public bool ThrowIfTypeIsMissing { get; set; } = true;

		public IArchivable Load()
		{
			using (XmlReader reader = _stream != null ? XmlReader.Create(_stream, new XmlReaderSettings { CloseInput = false }) : XmlReader.Create(_stFileName))
			{
				reader.MoveToContent();
				if (reader.GetAttribute("Format") == "Values")
					return (IArchivable)HostArchiveValues.Read(System.Xml.Linq.XElement.Load(reader));
				Type type = Type.GetType(reader.GetAttribute("Type"), ThrowIfTypeIsMissing);
				if (type == null)
					return null;
				reader.ReadStartElement("Archive");
				return (IArchivable)new DataContractSerializer(type).ReadObject(reader);
			}
		}
	}
}
