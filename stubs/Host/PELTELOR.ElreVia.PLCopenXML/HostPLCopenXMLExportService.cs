// Stands in for the host framework's PLCopenXML export: each marked object becomes a "pou" element (its declaration as text, a structured-text body as text, an SFC body as the SFC language of 108 writes it, a body of another language as its body exporter writes it) under types/pous, with its guid and its parent's; a body or object the format has no element for is written in its own serialised form ("native").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PLCopenXML
{
	[TypeGuid("{7E2F4A83-9C5D-4A0E-BF39-2A3B4C5D6E7F}")]
	public class HostPLCopenXMLExportService : IPLCopenXMLExportService3
	{
		public const string NAMESPACE = "http://www.plcopen.org/xml/tc6_0200";

		public IPLCopenXMLExportObject CreateExportObject(int nProjectHandle, Guid objectGuid)
		{
			return new HostPLCopenXMLExportObject(nProjectHandle, objectGuid, null);
		}

		public void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportReporter reporter)
		{
			Export(nProjectHandle, objects, stream, false, reporter);
		}

		public IPLCopenXMLExportSettings CreateExportSettings() => new Settings();

		/// <summary>
		/// Declarations are always written as plain text.
		/// </summary>
		public void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			Export(nProjectHandle, objects, stream, settings.ExportFolderStructure, reporter);
		}

		private class Settings : IPLCopenXMLExportSettings
		{
			public bool ExportDeclarationsAsPlainText { get; set; }

			public bool ExportFolderStructure { get; set; }
		}

		/// <summary>
		/// The folder structure is kept with each object's parent guid, so the flag changes nothing.
		/// </summary>
		public void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, bool bExportFolderStructure, IPLCopenXMLExportReporter reporter)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false }))
			{
				writer.WriteStartElement("project", NAMESPACE);
				writer.WriteStartElement("types", NAMESPACE);
				writer.WriteStartElement("pous", NAMESPACE);
				foreach (IPLCopenXMLExportObject exportObject in objects)
				{
					IMetaObject meta = objectMgr.GetObjectToRead(nProjectHandle, exportObject.ObjectGuid);
					writer.WriteStartElement("pou", NAMESPACE);
					writer.WriteAttributeString("name", meta.Name);
					writer.WriteAttributeString("guid", meta.ObjectGuid.ToString());
					writer.WriteAttributeString("parentGuid", meta.ParentObjectGuid.ToString());
					PELTELOR.ElreVia.POUObject.IPOUObject pou = meta.Object as PELTELOR.ElreVia.POUObject.IPOUObject;
					PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject declaration = pou?.Interface as PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject;
					PELTELOR.ElreVia.STObject.ISTImplementationObject st = pou?.Implementation as PELTELOR.ElreVia.STObject.ISTImplementationObject;
					if (declaration == null)
						writer.WriteElementString("native", NAMESPACE, HostPLCopenXMLValue.Write(meta.Object));
					else
					{
						writer.WriteStartElement("interface", NAMESPACE);
						writer.WriteElementString("textDeclaration", NAMESPACE, declaration.TextDocument.Text);
						writer.WriteEndElement();
						writer.WriteStartElement("body", NAMESPACE);
						if (st != null)
						{
							writer.WriteStartElement("ST", NAMESPACE);
							writer.WriteElementString("xhtml", "http://www.w3.org/1999/xhtml", st.TextDocument.Text);
							writer.WriteEndElement();
						}
						else if (pou.Implementation is PELTELOR.ElreVia.SFCObject.ISFCImplementationObject sfc)
							new PELTELOR.ElreVia.SFCObject.PLCopenXML.SFC(sfc.Root, sfc, reporter).Dump(writer);
						else if (FindBodyExporter(pou.Implementation) is IPLCopenXMLBodyExporter exporter)
							exporter.ExportBody(writer, pou.Implementation, reporter);
						else if (pou.Implementation != null)
						{
							reporter?.ReportWarning(nProjectHandle, meta.ObjectGuid, "The body of " + meta.Name + " is written in its own serialised form.");
							writer.WriteElementString("native", NAMESPACE, HostPLCopenXMLValue.Write(pou.Implementation));
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// The language part that writes a body of its own (FBD and LD of the NWL object), found like the import finds its body importers.
		/// </summary>
		private static IPLCopenXMLBodyExporter FindBodyExporter(PELTELOR.ElreVia.ImplementationObject.IImplementationObject body)
		{
			if (body == null)
				return null;
			return ComponentManager.Singleton.ComponentTypes.Where(t => typeof(IPLCopenXMLBodyExporter).IsAssignableFrom(t) && !t.IsAbstract)
				.Select(t => (IPLCopenXMLBodyExporter)ComponentManager.Singleton.Instantiate(t)).FirstOrDefault(e => e.CanExportBody(body));
		}
	}
}
