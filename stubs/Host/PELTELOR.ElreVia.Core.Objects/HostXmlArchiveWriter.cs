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

		private Encoding _encoding;

		public void Initialize(string stFileName, Encoding encoding)
		{
			_stFileName = stFileName;
			_encoding = encoding;
		}

		public void Save(IArchivable archivable)
		{
			if (archivable is GenericObject2)
			{
				// An object of the host's kind is written by its serializable values.
				System.Xml.Linq.XElement archive = HostArchiveValues.Write("Archive", archivable);
				archive.SetAttributeValue("Format", "Values");
				using (XmlWriter writer = XmlWriter.Create(_stFileName, new XmlWriterSettings { Encoding = _encoding ?? Encoding.UTF8, Indent = true }))
					archive.Save(writer);
				return;
			}
			using (XmlWriter writer = XmlWriter.Create(_stFileName, new XmlWriterSettings { Encoding = _encoding ?? Encoding.UTF8, Indent = true }))
			{
				writer.WriteStartElement("Archive");
				writer.WriteAttributeString("Type", archivable.GetType().AssemblyQualifiedName);
				new DataContractSerializer(archivable.GetType()).WriteObject(writer, archivable);
				writer.WriteEndElement();
			}
		}
	}
}
