// Stands in for the host framework's XML archive writer: the object goes to an <Archive> element that names its type; an object of the
// host's kind (GenericObject2) is written by its serializable values, any other by the data contract serializer.
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[TypeGuid("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
	public class HostXmlArchiveWriter : IArchiveWriter
	{
		private string _stFileName;

		private System.IO.Stream _stream;

		private Encoding _encoding;

		public void Initialize(string stFileName, Encoding encoding)
		{
			_stFileName = stFileName;
			_encoding = encoding;
		}

		/// <summary>
		/// Writes the archive into the stream (left open) in place of a file.
		/// </summary>
		public void Initialize(System.IO.Stream stream, Encoding encoding)
		{
			_stream = stream;
			_encoding = encoding;
		}

		private XmlWriter CreateWriter()
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = _encoding ?? Encoding.UTF8, Indent = true, CloseOutput = false };
			return _stream != null ? XmlWriter.Create(_stream, settings) : XmlWriter.Create(_stFileName, settings);
		}

		public void Save(IArchivable archivable)
		{
			if (archivable is GenericObject2)
			{
				// An object of the host's kind is written by its serializable values.
				System.Xml.Linq.XElement archive = HostArchiveValues.Write("Archive", archivable);
				archive.SetAttributeValue("Format", "Values");
				using (XmlWriter writer = CreateWriter())
					archive.Save(writer);
				return;
			}
			using (XmlWriter writer = CreateWriter())
			{
				writer.WriteStartElement("Archive");
				writer.WriteAttributeString("Type", archivable.GetType().AssemblyQualifiedName);
				new DataContractSerializer(archivable.GetType()).WriteObject(writer, archivable);
				writer.WriteEndElement();
			}
		}
	}
}
