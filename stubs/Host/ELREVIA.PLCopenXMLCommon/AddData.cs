// Stands in for the host framework's AddData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class AddData
	{
		private readonly List<Data> _data = new List<Data>();

		public AddData()
		{
		}

		public AddData(IDictionary<string, XmlDocument> documents)
		{
			foreach (KeyValuePair<string, XmlDocument> pair in documents)
				_data.Add(new Data(pair.Key, "Preserve", pair.Value));
		}

		public AddData(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			foreach (XmlElement data in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "data"))
			{
				XmlDocument content = new XmlDocument();
				XmlElement first = data.ChildNodes.OfType<XmlElement>().FirstOrDefault();
				if (first != null)
					content.AppendChild(content.ImportNode(first, true));
				_data.Add(new Data(data.GetAttribute("name"), data.GetAttribute("handleUnknown"), content));
			}
		}

		public XmlDocument this[string stName]
		{
			get { return _data.Where(d => d.Name == stName).Select(d => d.Content).FirstOrDefault(); }
		}

		public void AddNewData(string stName, string handleUnknown, XmlDocument content)
		{
			_data.Add(new Data(stName, handleUnknown, content));
		}

		public T[] GetAll<T>(Func<string, string, XmlDocument, T> create)
		{
			return _data.Select(d => create(d.Name, d.HandleUnknown, d.Content)).ToArray();
		}

		public void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("addData");
			foreach (Data data in _data)
			{
				writer.WriteStartElement("data");
				writer.WriteAttributeString("name", data.Name);
				writer.WriteAttributeString("handleUnknown", (data.HandleUnknown ?? "preserve").ToLowerInvariant());
				if (data.Content != null && data.Content.DocumentElement != null)
					data.Content.DocumentElement.WriteTo(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
