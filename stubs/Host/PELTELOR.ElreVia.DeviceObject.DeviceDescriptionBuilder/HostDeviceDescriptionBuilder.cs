// Stands in for the host framework's device description builder: builds the description as an XML document in memory.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[TypeGuid("{6F0B8E52-3C1D-4B7A-9E27-5D4C1A8B2F60}")]
	public class HostDeviceDescriptionBuilder : IBuilder7
	{
		private readonly XElement _root = new XElement("DeviceDescription");
		private readonly XElement _strings = new XElement("Strings");
		private readonly XElement _types = new XElement("Types");
		private readonly XElement _files = new XElement("Files");

		public HostDeviceDescriptionBuilder()
		{
			_root.Add(_types, _strings, _files);
		}

		public XElement Root
		{
			get { return _root; }
		}

		public void SetStringsNamespace(string stNamespace)
		{
			_strings.SetAttributeValue("namespace", stNamespace);
		}

		public void SetTypesNamespace(string stNamespace)
		{
			_types.SetAttributeValue("namespace", stNamespace);
		}

		public void SetFilesNamespace(string stNamespace)
		{
			_files.SetAttributeValue("namespace", stNamespace);
		}

		public IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stText)
		{
			XElement element = new XElement("String", new XAttribute("identifier", stIdentifier), stText);
			if (stLanguage != null)
				element.SetAttributeValue("lang", stLanguage);
			_strings.Add(element);
			return new HostBuilderElement(element, (string)_strings.Attribute("namespace") + ":" + stIdentifier);
		}

		public IBuilderFileRef AddFileRef(string stLanguage, string stNamespace, string stIdentifier, string stFileName)
		{
			XElement element = new XElement("File", new XAttribute("identifier", stIdentifier), new XAttribute("namespace", stNamespace ?? string.Empty), stFileName);
			if (!string.IsNullOrEmpty(stLanguage))
				element.SetAttributeValue("lang", stLanguage);
			_files.Add(element);
			return new HostBuilderElement(element, stNamespace + ":" + stIdentifier);
		}

		public IBuilderValueType CreateValueType(string stType)
		{
			return new HostBuilderElement(new XElement("Default", new XAttribute("type", stType)), null);
		}

		public IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType)
		{
			XElement element = new XElement("BitfieldType", new XAttribute("name", stName), new XAttribute("basetype", stBaseType));
			_types.Add(element);
			return new HostBuilderElement(element, null);
		}

		public IBuilderStructType AddStructType(string stName)
		{
			XElement element = new XElement("StructType", new XAttribute("name", stName));
			_types.Add(element);
			return new HostBuilderElement(element, null);
		}

		public void AddRangeType(string stName, string stBaseType, string stMin, string stMax, string stDefault)
		{
			_types.Add(new XElement("RangeType", new XAttribute("name", stName), new XAttribute("basetype", stBaseType),
				new XElement("Min", stMin), new XElement("Max", stMax), new XElement("Default", stDefault)));
		}

		public IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
		{
			return new HostBuilderElement(new XElement("DeviceIdentification",
				new XElement("Type", nType), new XElement("Id", stId), new XElement("Version", stVersion)), null);
		}

		public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon)
		{
			XElement element = new XElement("DeviceInfo", HostBuilderElement.RefElement("Name", name), HostBuilderElement.RefElement("Description", description),
				HostBuilderElement.RefElement("Vendor", vendor), new XElement("OrderNumber", stOrderNumber));
			if (image != null)
				element.Add(HostBuilderElement.RefElement("Image", image));
			if (icon != null)
				element.Add(HostBuilderElement.RefElement("Icon", icon));
			return new HostBuilderElement(element, null);
		}

		public IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info)
		{
			XElement device = new XElement("Device", new XAttribute("hideInCatalogue", bHideInCatalogue),
				((HostBuilderElement)identification).Element, ((HostBuilderElement)info).Element);
			_root.Add(device);
			return new HostBuilderElement(device, null);
		}

		public IBuilderDevice CreateDevice(IBuilderDeviceIdentification identification, IBuilderDeviceInfo info)
		{
			return CreateDevice2(false, identification, info);
		}

		/// <summary>
		/// A module of the device described first: its identification is the device's with the module id added.
		/// </summary>
		public IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, IBuilderDeviceInfo info)
		{
			return (IBuilderModuleDevice2)AddModuleDevice(stModuleId, info);
		}

		public IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo info)
		{
			XElement identification = new XElement(_root.Element("Device").Element("DeviceIdentification"));
			identification.Add(new XElement("ModuleId", stModuleId));
			XElement module = new XElement("ModuleDevice", identification, ((HostBuilderElement)info).Element);
			_root.Add(module);
			return new HostBuilderElement(module, null);
		}

		public bool ContainsTypeName(string stName)
		{
			return _types.Elements().Any(e => (string)e.Attribute("name") == stName);
		}

		public void AddArrayType(string stName, string stBaseType, int nMin, int nMax)
		{
			_types.Add(new XElement("ArrayType", new XAttribute("name", stName), new XAttribute("basetype", stBaseType),
				new XElement("FirstDimension", new XElement("LowerBorder", nMin), new XElement("UpperBorder", nMax))));
		}

		public IBuilderEnumType AddEnumType(string stName, string stBaseType)
		{
			XElement element = new XElement("EnumType", new XAttribute("name", stName), new XAttribute("basetype", stBaseType));
			_types.Add(element);
			return new HostBuilderElement(element, null);
		}

		public void SetImportPluginVersion(Version version)
		{
			_root.SetAttributeValue("importPluginVersion", version);
		}

		/// <summary>
		/// Writes the description as UTF-8 XML; the stream stays open.
		/// </summary>
		public void BuildDeviceDescription(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
				new XDocument(_root).Save(writer);
		}
	}
}
