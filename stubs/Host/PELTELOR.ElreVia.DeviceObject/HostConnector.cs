// Stands in for the host framework's connector of a device: a <Connector> element of its description, with its module type, interface,
// role, id, host path, host parameter set, custom items and driver information; as an I/O provider it is a module of the device tree.
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostConnector : IConnector12, IIoProvider
	{
		[NonSerialized]
		private IDeviceObject _device;

		public HostConnector(XElement element, IDeviceObject device)
		{
			Element = element;
			_device = device;
		}

		[field: NonSerialized]
		public XElement Element { get; private set; }

		/// <summary>
		/// Gives a connector read back from a project the element and device of the connector it stands for.
		/// </summary>
		protected void Bind(HostConnector connector)
		{
			Element = connector?.Element;
			_device = connector?._device;
		}

		public int ConnectorId => (int?)Element.Attribute("connectorId") ?? 0;

		public ConnectorRole ConnectorRole
		{
			get
			{
				ConnectorRole role;
				return Enum.TryParse((string)Element.Attribute("role"), true, out role) ? role : ConnectorRole.Parent;
			}
		}

		public int ModuleType => (int?)Element.Attribute("moduleType") ?? 0;

		public string Interface => (string)Element.Attribute("interface");

		public bool IsExplicit => (bool?)Element.Attribute("explicit") ?? false;

		public int HostPath => (int?)Element.Attribute("hostpath") ?? -1;

		public string VisibleInterfaceName => HostDeviceXml.Text(HostDeviceXml.Child(Element, "InterfaceName")) ?? Interface;

		public IParameterSet HostParameterSet
		{
			get
			{
				XElement set = HostDeviceXml.Child(Element, "HostParameterSet");
				if (set == null)
				{
					set = new XElement("HostParameterSet");
					Element.Add(set);
				}
				return new HostParameterSet(set);
			}
		}

		public ICustomItemList CustomItems => new HostCustomItemList(Element);

		public IDeviceObject GetDeviceObject()
		{
			return _device;
		}

		/// <summary>
		/// A child connector of a device that the project holds under another device is plugged into that device: its slot adapter holds
		/// the device's guid. Other connectors have no adapters.
		/// </summary>
		public IAdapterList Adapters
		{
			get
			{
				IMetaObject meta = ConnectorRole == ConnectorRole.Child ? _device?.MetaObject : null;
				IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				if (meta == null || meta.ParentObjectGuid == Guid.Empty || !objectManager.ExistsObject(meta.ProjectHandle, meta.ParentObjectGuid)
					|| !typeof(IDeviceObject).IsAssignableFrom(objectManager.GetMetaObjectStub(meta.ProjectHandle, meta.ParentObjectGuid).ObjectType))
					return new HostAdapterList();
				return new HostAdapterList(new HostSlotAdapter(meta.ParentObjectGuid));
			}
		}

		/// <summary>
		/// The connector's <DriverInfo> element with the libraries it requires; null when the description gives none.
		/// </summary>
		public IDriverInfo DriverInfo => HostDeviceXml.Child(Element, "DriverInfo") == null ? null : new HostConnectorDriverInfo(HostDeviceXml.Child(Element, "DriverInfo"));

		public IIoModuleIterator CreateModuleIterator()
		{
			return new HostIoModuleIterator(this);
		}

		public int TypeId => ModuleType;

		public IParameterSet ParameterSet => HostParameterSet;

		public IMetaObject GetMetaObject() => _device?.MetaObject;

		/// <summary>
		/// The stand-in generates no I/O configuration, so it numbers no modules: a connector has no module address.
		/// </summary>
		public void GetModuleAddress(out uint nModuleType, out uint nInstance)
		{
			nModuleType = 0;
			nInstance = 0;
		}

		/// <summary>
		/// The stand-in's devices map their I/O to no application.
		/// </summary>
		public IMetaObject GetApplication() => null;

		/// <summary>
		/// The connector of the parent module, else the device above this connector's device.
		/// </summary>
		public IIoProvider Parent => HostIoModuleIterator.ParentOf(this) as IIoProvider ?? (_device as IIoProvider)?.Parent;

		public IIoProvider[] Children => HostIoModuleIterator.ChildrenOf(this).OfType<IIoProvider>().ToArray();

		public bool AlwaysMapping
		{
			get { return (bool?)Element.Attribute("alwaysmapping") ?? false; }
			set { Element.SetAttributeValue("alwaysmapping", value); }
		}

		public bool AlwaysMappingDisabled => false;

		public AlwaysMappingMode AlwaysMappingMode
		{
			get { return (AlwaysMappingMode)Enum.Parse(typeof(AlwaysMappingMode), (string)Element.Attribute("alwaysmappingmode") ?? "AppStart"); }
			set { Element.SetAttributeValue("alwaysmappingmode", value); }
		}

		public LList<string> AdditionalInterfaces => new LList<string>(HostDeviceXml.Children(Element, "AdditionalInterface").Select(e => (string)e.Attribute("interface") ?? e.Value));
	}
}
