// Stands in for the host framework's data element of a device parameter: a parameter or one of its sub-elements, read from and written
// to its element of the device's description XML (the current value in <Value>, else the description's <Default>); an element of an
// EnumType of the description is an enumeration of that type's <Enum> values.
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDataElement : IDataElement8, IEnumerationDataElement
	{
		public HostDataElement(XElement element)
		{
			Element = element;
		}

		public XElement Element { get; }

		/// <summary>
		/// The parameter element that holds this element (itself for a parameter).
		/// </summary>
		protected XElement ParameterElement => Element.AncestorsAndSelf().First(e => e.Name.LocalName == "Parameter");

		private XElement RangeType => DeclaredType("RangeType");

		private XElement EnumType => DeclaredType("EnumType");

		private XElement DeclaredType(string stKind)
		{
			XElement type = HostDeviceXml.FindType(Element, (string)Element.Attribute("type"));
			return type != null && type.Name.LocalName == stKind ? type : null;
		}

		public ChannelType ChannelType
		{
			get
			{
				ChannelType channelType;
				string stChannel = (string)HostDeviceXml.Child(ParameterElement, "Attributes")?.Attribute("channel");
				return Enum.TryParse(stChannel, true, out channelType) ? channelType : ChannelType.None;
			}
		}

		public bool HasSubElements => HostDeviceXml.Children(Element, "SubElement").Any();

		public IDataElementCollection SubElements => new HostDataElementCollection(HostDeviceXml.Children(Element, "SubElement").Select(e => HostDeviceXml.Wrapper(e, x => new HostDataElement(x))));

		public IDataElement this[string stName] => SubElements[stName];

		public IIoMapping IoMapping
		{
			get
			{
				// An element with no channel has an empty mapping: no address, no variables, kept nowhere.
				if (ChannelType == ChannelType.None)
					return new HostIoMapping(new XElement("Mapping"), this);
				XElement mapping = HostDeviceXml.Child(Element, "Mapping");
				if (mapping == null)
				{
					mapping = new XElement("Mapping");
					Element.Add(mapping);
				}
				return new HostIoMapping(mapping, this);
			}
		}

		public string Value
		{
			get { return HostDeviceXml.Text(HostDeviceXml.Child(Element, "Value")) ?? DefaultValue ?? (IsStructured ? string.Empty : HostDeviceXml.InitialValue(BaseType)); }
			set { Element.SetElementValue("Value", value); }
		}

		public string BaseType
		{
			get
			{
				XElement declared = RangeType ?? EnumType;
				return HostDeviceXml.TypeName(declared != null ? (string)declared.Attribute("basetype") : (string)Element.Attribute("type"));
			}
		}

		public bool HasBaseType => !IsStructured;

		// Sub-elements other than the bits of an I/O channel.
		private bool IsStructured => HostDeviceXml.Children(Element, "SubElement").Any(e => e.Attribute("bit") == null);

		public virtual string Identifier => (string)Element.Attribute("identifier");

		public string VisibleName => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Name")) ?? Identifier;

		public string Description => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Description")) ?? string.Empty;

		public string Unit => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Unit")) ?? string.Empty;

		public string MinValue => HostDeviceXml.Text(HostDeviceXml.Child(RangeType, "Min"));

		public string MaxValue => HostDeviceXml.Text(HostDeviceXml.Child(RangeType, "Max"));

		public string DefaultValue
		{
			get
			{
				string stDefault = HostDeviceXml.Text(HostDeviceXml.Child(Element, "Default"));
				return string.IsNullOrEmpty(stDefault) && !IsStructured ? HostDeviceXml.InitialValue(BaseType) : stDefault;
			}
		}

		public bool IsRangeType => RangeType != null;

		public bool IsEnumeration => EnumType != null;

		public IEnumerationValue[] EnumerationValues =>
			HostDeviceXml.Children(EnumType, "Enum").Select(e => (IEnumerationValue)new HostEnumerationValue(e)).ToArray();

		public string GetValueForEnumeration(IEnumerationValue enumValue)
		{
			return (enumValue as HostEnumerationValue)?.Value;
		}

		public IEnumerationValue GetEnumerationValue(string stValue, out int nIndex)
		{
			IEnumerationValue[] values = EnumerationValues;
			nIndex = Array.FindIndex(values, v => ((HostEnumerationValue)v).Value == stValue || v.Identifier == stValue);
			return nIndex >= 0 ? values[nIndex] : null;
		}

		public int GetValueEnumerationIndex()
		{
			int nIndex;
			GetEnumerationValue(Value, out nIndex);
			return nIndex;
		}

		public IEnumerationValue EnumerationValue
		{
			get
			{
				XElement type = HostDeviceXml.FindType(Element, (string)Element.Attribute("type"));
				if (type == null || type.Name.LocalName != "EnumType")
					return null;
				string stValue = Value;
				return HostDeviceXml.Children(type, "Enum").Select(e => new HostEnumerationValue(e)).FirstOrDefault(e => e.Value == stValue);
			}
		}

		public bool IsUnion => false;

		public string UserComment
		{
			get { return HostDeviceXml.Text(HostDeviceXml.Child(Element, "UserComment")) ?? string.Empty; }
			set { Element.SetElementValue("UserComment", value); }
		}

		public long GetBitSize()
		{
			return HasSubElements ? SubElements.Cast<IDataElement>().Sum(e => e.GetBitSize()) : HostDeviceXml.BitSize(BaseType);
		}

		/// <summary>
		/// The offset of a sub-element in its parameter: the sizes of the sub-elements before it.
		/// </summary>
		public long GetBitOffset()
		{
			return Element.ElementsBeforeSelf().Where(e => e.Name.LocalName == "SubElement").Sum(e => new HostDataElement(e).GetBitSize())
				+ (Element.Parent != null && Element.Parent.Name.LocalName == "SubElement" ? new HostDataElement(Element.Parent).GetBitOffset() : 0);
		}

		public long LanguageModelPositionId => -1;

		public ICustomItemList CustomItems => new HostCustomItemList(Element);

		public void SetDefaultValue(string stValue)
		{
			Element.SetElementValue("Default", stValue);
		}

		public void SetName(IStringRef name)
		{
			Element.SetElementValue("Name", (name as HostStringRef)?.Default);
		}

		public void SetDescription(IStringRef description)
		{
			Element.SetElementValue("Description", (description as HostStringRef)?.Default);
		}

		public AccessRight GetAccessRight(bool bOnline)
		{
			AccessRight access;
			string stAccess = (string)HostDeviceXml.Child(ParameterElement, "Attributes")?.Attribute(bOnline ? "onlineaccess" : "offlineaccess");
			if (Enum.TryParse(stAccess, true, out access))
				return access;
			return bOnline ? AccessRight.Read : AccessRight.ReadWrite;
		}

		public void SetAccessRight(bool bOnline, AccessRight accessRight)
		{
			XElement attributes = HostDeviceXml.Child(ParameterElement, "Attributes");
			if (attributes == null)
			{
				attributes = new XElement("Attributes");
				ParameterElement.AddFirst(attributes);
			}
			attributes.SetAttributeValue(bOnline ? "onlineaccess" : "offlineaccess", accessRight.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// A value of a device is watched on the simulated controller while its controller's I/O application is logged in, under the
		/// device's name and the element's path ("Slave.SlaveDiag.Status1").
		/// </summary>
		public bool CanWatch => WatchedApplication() != null;

		public IOnlineVarRef CreateWatch()
		{
			HostOnlineApplication application = WatchedApplication();
			if (application == null)
				return null;
			string stPath = string.Join(".", Element.AncestorsAndSelf().Reverse().SkipWhile(e => e.Name.LocalName != "Parameter")
				.Select(e => e.Name.LocalName == "Parameter" ? new HostParameter(e).Identifier : (string)e.Attribute("identifier")));
			string stName = HostDeviceXml.DeviceOf(Element).MetaObject.Name + "." + stPath;
			return application.CreateWatch(new PELTELOR.ElreVia.Core.LanguageModel.HostParser(new PELTELOR.ElreVia.Core.LanguageModel.HostScanner(stName)).ParseExpression());
		}

		public IOnlineVarRef CreateWatch(bool bClientControlled)
		{
			return CreateWatch();
		}

		private HostOnlineApplication WatchedApplication()
		{
			PELTELOR.ElreVia.Core.Objects.IMetaObject device = HostDeviceXml.DeviceOf(Element)?.MetaObject;
			if (device == null)
				return null;
			PELTELOR.ElreVia.Core.Objects.IObjectManager objectMgr = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			PELTELOR.ElreVia.Core.Objects.IMetaObjectStub top = objectMgr.GetMetaObjectStub(device.ProjectHandle, device.ObjectGuid);
			while (top.ParentObjectGuid != Guid.Empty)
				top = objectMgr.GetMetaObjectStub(device.ProjectHandle, top.ParentObjectGuid);
			IDriverInfo2 driverInfo = (objectMgr.GetObjectToRead(device.ProjectHandle, top.ObjectGuid).Object as IDeviceObject2)?.DriverInfo as IDriverInfo2;
			if (driverInfo == null || driverInfo.IoApplication == Guid.Empty)
				return null;
			HostOnlineApplication application = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(driverInfo.IoApplication) as HostOnlineApplication;
			return application != null && application.IsLoggedIn ? application : null;
		}
	}
}
