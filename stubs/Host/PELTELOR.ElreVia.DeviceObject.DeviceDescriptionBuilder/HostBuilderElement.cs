// Stands in for the host framework's device description builder elements: one XML element of the description being built.
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public class HostBuilderElement : IBuilderStringRef, IBuilderFileRef, IBuilderValueType, IBuilderBitfieldType, IBuilderComponent,
		IBuilderDeviceIdentification, IBuilderDeviceInfo3, IBuilderDevice2, IBuilderSlotAdapter2, IBuilderConnector7, IBuilderAdapter,
		IBuilderParameterSection, IBuilderParameter4, IBuilderEnumType, IBuilderEnum, IBuilderModule, IBuilderModuleList, IBuilderFixedAdapter,
		IBuilderVarAdapter, IBuilderModuleDevice, IBuilderAddLogicalDevice, IBuilderLogicalDevice, IBuilderDependentDevice, IBuilderAddCustomType,
		IBuilderExtendedDriverInfo3, IBuilderLib3, IBuilderFB, IBuilderModule2, IBuilderVarAdapter2, IBuilderModuleDevice2,
		IBuilderDeviceModuleElements5, IBuilderSetUnit
	{
		public HostBuilderElement(XElement element, string stReference)
		{
			Element = element;
			Reference = stReference;
		}

		public XElement Element { get; private set; }

		/// <summary>
		/// "namespace:identifier" of a string or file; null for other elements.
		/// </summary>
		public string Reference { get; private set; }

		internal static XElement RefElement(string stName, object reference)
		{
			HostBuilderElement element = reference as HostBuilderElement;
			return new XElement(stName, element != null ? element.Reference : null);
		}

		internal static void AddValue(XElement parent, IBuilderValueType value)
		{
			HostBuilderElement element = value as HostBuilderElement;
			if (element != null)
				parent.Add(element.Element);
		}

		public void SetDefaultValue(string stValue)
		{
			Element.Value = stValue;
		}

		public void AddElementValue(string stElement, string stValue)
		{
			Element.Add(new XElement("Element", new XAttribute("name", stElement), stValue));
		}

		public void AddElementValue(string stElement, IBuilderValueType value)
		{
			Element.Add(new XElement("Element", new XAttribute("name", stElement), ((HostBuilderElement)value).Element.Nodes()));
		}

		public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
		{
			XElement component = new XElement("Component", new XAttribute("identifier", stIdentifier), new XAttribute("type", stType),
				RefElement("VisibleName", visibleName));
			AddValue(component, defaultValue);
			Element.Add(component);
			return new HostBuilderElement(component, null);
		}

		public void SetUnit(IBuilderStringRef unit)
		{
			Element.Add(RefElement("Unit", unit));
		}

		public void AddFileRef(string stKey, IBuilderFileRef file)
		{
			XElement additional = RefElement("AdditionalFile", file);
			additional.SetAttributeValue("key", stKey);
			Element.Add(additional);
		}

		public IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty)
		{
			return new HostBuilderElement(new XElement("Slot", new XAttribute("count", nCount), new XAttribute("allowEmpty", bAllowEmpty)), null);
		}

		public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderSlotAdapter slotAdapter)
		{
			return AddConnector(nModuleType, stInterface, (object)slotAdapter);
		}

		public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderFixedAdapter fixedAdapter)
		{
			return AddConnector(nModuleType, stInterface, (object)fixedAdapter);
		}

		public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderVarAdapter varAdapter)
		{
			return AddConnector(nModuleType, stInterface, (object)varAdapter);
		}

		public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
			return AddConnector(nModuleType, stInterface, (object)adapter);
		}

		public IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty, ushort usSlotNumber)
		{
			HostBuilderElement adapter = (HostBuilderElement)CreateSlotAdapter(nCount, bAllowEmpty);
			adapter.Element.SetAttributeValue("slotNumber", usSlotNumber);
			return adapter;
		}

		public void AddSlotName(string stName)
		{
			Element.Add(new XElement("SlotName", stName));
		}

		public void SetBasename(string stBasename)
		{
			Element.SetAttributeValue("basename", stBasename);
		}

		public void AddModule(IBuilderModule module)
		{
			Element.Add(((HostBuilderElement)module).Element);
		}

		public void AddAdapter(IBuilderSlotAdapter adapter)
		{
			Element.Add(((HostBuilderElement)adapter).Element);
		}

		public void AddAdapter(IBuilderVarAdapter adapter)
		{
			Element.Add(((HostBuilderElement)adapter).Element);
		}

		public void AddSubCategory(IBuilderStringRef name, string stCategoryId)
		{
			AddSubCategory(name, stCategoryId, null);
		}

		/// <summary>
		/// A catalogue category of the device's own, under the given parent category (or at the top).
		/// </summary>
		public void AddSubCategory(IBuilderStringRef name, string stCategoryId, string stParentId)
		{
			XElement category = new XElement("SubCategory", new XAttribute("id", stCategoryId), RefElement("Name", name));
			if (stParentId != null)
				category.SetAttributeValue("parent", stParentId);
			Element.Add(category);
		}

		public void AddCustomType(System.Xml.XmlElement element)
		{
			Element.Add(XElement.Parse(element.OuterXml));
		}

		private IBuilderConnector AddConnector(int nModuleType, string stInterface, object adapter)
		{
			XElement connector = new XElement("Connector", new XAttribute("moduleType", nModuleType), new XAttribute("interface", stInterface));
			HostBuilderElement element = adapter as HostBuilderElement;
			if (element != null)
				connector.Add(element.Element);
			Element.Add(connector);
			return new HostBuilderElement(connector, null);
		}

		/// <summary>
		/// A module that an adapter may hold, by its module id within the description.
		/// </summary>
		public IBuilderModule CreateModuleDevice(string stModuleId)
		{
			return new HostBuilderElement(new XElement("Module", new XElement("ModuleId", stModuleId)), null);
		}

		public IBuilderModuleList CreateModuleList(IBuilderModule module)
		{
			return new HostBuilderElement(new XElement("ModuleList", ((HostBuilderElement)module).Element), null);
		}

		public IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList)
		{
			return new HostBuilderElement(new XElement("Fixed", ((HostBuilderElement)moduleList).Element), null);
		}

		public IBuilderVarAdapter CreateVarAdapter()
		{
			return new HostBuilderElement(new XElement("Var"), null);
		}

		public void SetMax(int nMax)
		{
			Element.SetAttributeValue("max", nMax);
		}

		public void SetModuleList(IBuilderModuleList moduleList)
		{
			Element.Add(((HostBuilderElement)moduleList).Element);
		}

		public void AddAdapter(IBuilderFixedAdapter adapter)
		{
			Element.Add(((HostBuilderElement)adapter).Element);
		}

		public void AddFunctionalAttribute(string stName, string stValue)
		{
			Element.Add(new XElement("FunctionalAttribute", new XAttribute("name", stName), stValue));
		}

		public void AddShowEditor(string stEditorPage)
		{
			Element.Add(new XElement("ShowEditor", stEditorPage));
		}

		public void SetInitialize(string stMethod)
		{
			Element.Add(new XElement("Initialize", stMethod));
		}

		public void AddAdditionalInterface(string stInterface)
		{
			Element.Add(new XElement("AdditionalInterface", stInterface));
		}

		public void SetHideInStatusPage(bool bHide)
		{
			Element.SetAttributeValue("hideInStatusPage", bHide);
		}

		public void AddCategory(int nCategory)
		{
			Element.Add(new XElement("Category", nCategory));
		}

		public IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType value, IBuilderStringRef visibleName)
		{
			XElement enumValue = new XElement("Enum", new XAttribute("identifier", stIdentifier), RefElement("VisibleName", visibleName));
			AddValue(enumValue, value);
			Element.Add(enumValue);
			return new HostBuilderElement(enumValue, null);
		}

		public IBuilderLogicalDevice AddLogicalDevice()
		{
			XElement logical = new XElement("LogicalDevice");
			Element.Add(logical);
			return new HostBuilderElement(logical, null);
		}

		public void SetInsertAutoIndex(int nIndex)
		{
			Element.SetAttributeValue("insertAutoIndex", nIndex);
		}

		public void AddMatchingLogicalDevice(int nType, string stId, string stVersion)
		{
			Element.Add(new XElement("MatchingLogicalDevice", new XElement("Type", nType), new XElement("Id", stId), new XElement("Version", stVersion)));
		}

		public void AddDependentDevice(IBuilderDeviceIdentification identification)
		{
			Element.Add(new XElement("DependentDevice", ((HostBuilderElement)identification).Element.Elements()));
		}

		public void AddCustomType(ObjectNode node)
		{
			Element.Add(new XElement("Custom", node.ToXml()));
		}

		/// <summary>
		/// On a connector the parameter goes into its host parameter set, in a section into the section.
		/// </summary>
		public IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue)
		{
			XElement parameter = new XElement("Parameter", new XAttribute("ParameterId", lParameterId), new XAttribute("type", stType),
				new XElement("Attributes"), RefElement("Name", name));
			AddValue(parameter, defaultValue);
			ParameterParent().Add(parameter);
			return new HostBuilderElement(parameter, null);
		}

		public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
		{
			XElement section = new XElement("ParameterSection", RefElement("Name", name));
			ParameterParent().Add(section);
			return new HostBuilderElement(section, null);
		}

		private XElement ParameterParent()
		{
			if (Element.Name != "Connector")
				return Element;
			XElement set = Element.Element("HostParameterSet");
			if (set == null)
			{
				set = new XElement("HostParameterSet");
				Element.Add(set);
			}
			return set;
		}

		public void SetInterfaceName(IBuilderStringRef name)
		{
			Element.Add(RefElement("InterfaceName", name));
		}

		public void SetConnectorRole(ConnectorRole role)
		{
			Element.SetAttributeValue("role", role);
		}

		public void SetHostPath(int nHostPath)
		{
			Element.SetAttributeValue("hostpath", nHostPath);
		}

		public void SetConnectorId(int nConnectorId)
		{
			Element.SetAttributeValue("connectorId", nConnectorId);
		}

		public void SetExplicit(bool bExplicit)
		{
			Element.SetAttributeValue("explicit", bExplicit);
		}

		/// <summary>
		/// The connector's driver information, which holds the libraries its device needs.
		/// </summary>
		public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bExtendedDriverInfo)
		{
			Element.SetAttributeValue("extendedDriverInfo", bExtendedDriverInfo);
			XElement driverInfo = Element.Element("DriverInfo");
			if (driverInfo == null)
			{
				driverInfo = new XElement("DriverInfo");
				Element.Add(driverInfo);
			}
			return new HostBuilderElement(driverInfo, null);
		}

		public IBuilderLib AddRequiredLibEx(string stName, string stVendor, string stVersion, string stIdentifier, string stDescription, string stPlaceholder)
		{
			return AddRequiredLib(stName, stVendor, stVersion, stIdentifier, stPlaceholder);
		}

		/// <summary>
		/// A library referenced directly, without a placeholder.
		/// </summary>
		public IBuilderLib AddRequiredLib(string stName, string stVendor, string stVersion, string stIdentifier)
		{
			XElement lib = new XElement("RequiredLib", new XAttribute("libname", stName), new XAttribute("vendor", stVendor), new XAttribute("version", stVersion),
				new XAttribute("identifier", stIdentifier));
			Element.Add(lib);
			return new HostBuilderElement(lib, null);
		}

		public IBuilderLib AddRequiredLib(string stName, string stVendor, string stVersion, string stIdentifier, string stPlaceholder)
		{
			IBuilderLib lib = AddRequiredLib(stName, stVendor, stVersion, stIdentifier);
			((HostBuilderElement)lib).Element.SetAttributeValue("placeholderlib", stPlaceholder);
			return lib;
		}

		public IBuilderFB AddFBInstance(string stFbName, string stInstanceName)
		{
			XElement fb = new XElement("FBInstance", new XAttribute("basename", stInstanceName), new XAttribute("fbname", stFbName));
			Element.Add(fb);
			return new HostBuilderElement(fb, null);
		}

		public void LoadAsSystemLibrary(bool bSystemLibrary)
		{
			Element.SetAttributeValue("loadAsSystemLibrary", bSystemLibrary);
		}

		private void SetAttribute(string stName, object value)
		{
			Element.Element("Attributes").SetAttributeValue(stName, value);
		}

		public void SetAttributeOfflineAccess(AccessRight access)
		{
			SetAttribute("offlineaccess", access);
		}

		public void SetAttributeOnlineAccess(AccessRight access)
		{
			SetAttribute("onlineaccess", access);
		}

		public void SetAttributeDownload(bool bDownload)
		{
			SetAttribute("download", bDownload);
		}

		public void SetAttributeFunctional(bool bFunctional)
		{
			SetAttribute("functional", bFunctional);
		}

		public void SetAttributeDiag(DiagType diag)
		{
			SetAttribute("diag", diag);
		}

		public void SetAttributeChannel(ChannelType channel)
		{
			SetAttribute("channel", channel);
		}

		public void SetLogicalParameter(bool bLogical)
		{
			SetAttribute("logical", bLogical);
		}

		public void SetMapSize(uint nMapSize)
		{
			SetAttribute("mapSize", nMapSize);
		}

		public void SetMapOffset(uint nMapOffset)
		{
			SetAttribute("mapOffset", nMapOffset);
		}

		public void SetDescription(IBuilderStringRef description)
		{
			Element.Add(RefElement("Description", description));
		}

		public void AddCustomType(string stCustomType)
		{
			Element.Add(new XElement("CustomType", stCustomType));
		}
	}
}
