// Stands in for the host framework's device description builder elements: one XML element of the description being built.
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public class HostBuilderElement : IBuilderStringRef, IBuilderFileRef, IBuilderValueType, IBuilderBitfieldType, IBuilderComponent,
		IBuilderDeviceIdentification, IBuilderDeviceInfo, IBuilderDevice2, IBuilderSlotAdapter, IBuilderConnector7,
		IBuilderParameterSection, IBuilderParameter2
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
			XElement connector = new XElement("Connector", new XAttribute("moduleType", nModuleType), new XAttribute("interface", stInterface));
			HostBuilderElement slot = slotAdapter as HostBuilderElement;
			if (slot != null)
				connector.Add(slot.Element);
			Element.Add(connector);
			return new HostBuilderElement(connector, null);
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

		public void SetExtendedDriverInfo(bool bExtendedDriverInfo)
		{
			Element.SetAttributeValue("extendedDriverInfo", bExtendedDriverInfo);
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
