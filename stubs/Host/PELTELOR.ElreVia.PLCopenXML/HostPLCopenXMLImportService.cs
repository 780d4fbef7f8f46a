// Stands in for the host framework's PLCopenXML import: each "pou" becomes a POU object with its declaration and a structured-text body, or a body that a language part's body importer takes (the SFC of 108); "native" values are read back as they were written. An object is placed under its exported parent when the project holds it, else under the given parent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PLCopenXML
{
	[TypeGuid("{8F3A5B94-AD6E-4B1F-8C4A-3B4C5D6E7F80}")]
	public class HostPLCopenXMLImportService : IPLCopenXMLImportService2
	{
		public IPLCopenXMLFile Open(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			return new HostPLCopenXMLFile(document);
		}

		public void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> items, bool bReplaceExisting, IPLCopenXMLImportReporter reporter)
		{
			Import(nProjectHandle, parentObjectGuid, file, items, bReplaceExisting, false, reporter);
		}

		/// <summary>
		/// An object whose name is taken under its parent replaces that object when bReplaceExisting, else it is skipped.
		/// </summary>
		public void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, bool bReplaceExisting, bool bImportFolderStructure, IPLCopenXMLImportReporter reporter)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Dictionary<Guid, Guid> placed = new Dictionary<Guid, Guid>();
			foreach (HostPLCopenXMLFile.ImportObject item in objects.OfType<HostPLCopenXMLFile.ImportObject>())
			{
				XmlElement element = item.Element;
				Guid exportedParent = new Guid(element.GetAttribute("parentGuid"));
				Guid parent;
				if (!placed.TryGetValue(exportedParent, out parent))
					parent = objectMgr.ExistsObject(nProjectHandle, exportedParent) ? exportedParent : parentObjectGuid;
				Guid existing = objectMgr.GetAllObjects(nProjectHandle, item.Name).FirstOrDefault(g => objectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == parent);
				if (existing != Guid.Empty)
				{
					if (!bReplaceExisting)
					{
						reporter?.ReportSkipped(item.Name);
						continue;
					}
					objectMgr.RemoveObject(nProjectHandle, existing);
				}
				IObject obj;
				try
				{
					obj = Create(element, reporter);
				}
				catch (Exception ex)
				{
					reporter?.ReportError(item.Name + ": " + ex.Message);
					continue;
				}
				placed[new Guid(element.GetAttribute("guid"))] = objectMgr.AddObject(nProjectHandle, parent, Guid.NewGuid(), obj, item.Name, -1);
			}
		}

		private static IObject Create(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			XmlElement native = Child(element, "native");
			if (native != null)
				return (IObject)HostPLCopenXMLValue.Read(native.InnerText);
			PELTELOR.ElreVia.POUObject.HostPOUObject pou = new PELTELOR.ElreVia.POUObject.HostPOUObject();
			((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = Child(Child(element, "interface"), "textDeclaration")?.InnerText ?? string.Empty;
			XmlElement body = Child(element, "body")?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
			if (body == null)
				return pou;
			if (body.LocalName == "ST")
				((PELTELOR.ElreVia.STObject.ISTImplementationObject)pou.Implementation).TextDocument.Text = body.InnerText;
			else if (body.LocalName == "native")
				pou.Implementation = (PELTELOR.ElreVia.ImplementationObject.IImplementationObject)HostPLCopenXMLValue.Read(body.InnerText);
			else
			{
				IPLCopenXMLBodyImporter importer = ComponentManager.Singleton.ComponentTypes.Where(t => typeof(IPLCopenXMLBodyImporter).IsAssignableFrom(t))
					.Select(t => (IPLCopenXMLBodyImporter)ComponentManager.Singleton.Instantiate(t)).FirstOrDefault(i => i.CanImportBody(body, pou));
				if (importer == null)
					throw new InvalidOperationException("No language imports a body of " + body.LocalName);
				pou.Implementation = importer.ImportBody(body, pou, reporter);
			}
			return pou;
		}

		private static XmlElement Child(XmlElement element, string stName)
		{
			return element?.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == stName);
		}
	}
}
